/*
 * Builds a 3D volume from a numbered series of 2D line files, processes it, and draws slices,
 * single traces and plan views from it. Read2D drives the main path: Make3DData reads each line
 * through ReadHSData and changeFormat, removes per-depth averages with AverageProc, interpolates
 * the lines onto a grid with DataHokan and merges both line directions with DataComposit into
 * CompData. FData then filters and applies AGC, builds frequency data in the native fftr/ffti
 * buffers and migrates it into MigData. SetType must succeed before any reading, because it sets
 * the per-type sampling constants, STC_A and DepthTable that every later step indexes. Save3DData
 * and Read3DData store and reload CompData with display settings, Read3DData migrates again, and
 * ClearData releases the native buffers.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

unsafe class Data3D
{
    /// <summary>
    /// Row 0 holds message IDs and row 1 the matching texts, 50 columns filled by ReadMessageFile;
    /// GetMessage looks texts up here, including during SetType's error paths.
    /// </summary>
    public String[,] msgTable;
    private Boolean hasData;			//3次元データ有無フラグ
    /// <summary>
    /// 0 means no system type is loaded; 1 to 3 select the parameter sets in SetType, and SetType
    /// reloads only when it is asked for a type different from this value.
    /// </summary>
    private int Type;					//システムタイプ
    private double Er;					//比誘電率
    private double minEr;				//比誘電率下限
    private double maxEr;				//比誘電率上限
    private int SmplZ;					//深さ方向サンプル数
    private int FSmplZ;					//周波数データの1測線分のサンプル数
    private int SFCount;				//サンプリングスタート点からのオフセット数
    private double DX;					//X配置間隔
    private double DZ;					//深さ方向サンプリング時間
    private int IntervalX;				//生成時のX間隔
    /// <summary>
    /// Raw samples are averaged in blocks of IntervalZ + 1 along depth and IntervalX + 1 along the
    /// line, so for type 3 (both 3) each stored value is the mean of a 4 by 4 block and 512 raw
    /// depth samples become 128.
    /// </summary>
    private int IntervalZ;				//深さ方向データ間差分
    private int Span;					//AGC利得計算用時間窓長
    private int ZeroShift;				//データ読み込み時のゼロシフト量

    private int FilterLow;				//フィルタ下限周波数
    private int FilterHigh;				//フィルタ上限周波数
    private int FilterWidth;			//フィルタウィンドウ幅

    private int YSize;					//配置方向データ数
    private int XSize;					//垂直方向データ数（測線方向）
    private int ZSize;					//深さ方向データ数
    private int VCount;					//垂直測線数
    private int HCount;					//水平測線数
    private int Pitch;					//キャリア配置間隔
    private double C0;					//真空中の電磁波速度
    /// <summary>
    /// Raw samples are unpacked as 12-bit values from 0 to 4095, and changeFormat subtracts ZERO
    /// (2048) so they are centred on zero, from -2048 to 2047; the AGC clipping uses the same
    /// bounds.
    /// </summary>
    private int ZERO;					//出力ビット数に依存
    private int Mode;					//断面モード
    private int ErMode;					//誘電率モード
    private String FileName;			//読み込みファイル名
    private String MjDate;				//測定日時
    /// <summary>
    /// Holds one gain per raw depth sample (143 or 512 entries, read by SetStcTable); ReadHSData
    /// multiplies each sample by it, and drawing in a mode other than 0 divides by STC_A[(IntervalZ
    /// + 1) * i] to take that gain out again.
    /// </summary>
    private double[] STC_A;				//STC補正テーブル
    private double[] STC_B;				//STC補正テーブル
    /// <summary>
    /// Row (Er - minEr) * 10 holds 512 depths in tenths, one per time sample 0..511, so with minEr
    /// 2 row 60 belongs to Er 8.0; GetZcm and GetMaxDepth read it this way.
    /// </summary>
    private int[,] DepthTable;			//歪み補正タイムテーブル

    /// <summary>
    /// Volume in depth-major order: sample (x, y, z) sits at (YSize * z + y) * XSize + x over ZSize
    /// slices; filled by Make3DData or Read3DData and written by Save3DData.
    /// </summary>
    private int[] CompData;				//データ格納配列
    /// <summary>
    /// Same layout as CompData; every migration rebuilds it from fftr/ffti, so a new Er through
    /// SetEr replaces it without re-reading any file.
    /// </summary>
    private int[] MigData;				//マイグレーション処理済みデータ
    private ProcMessage procMsg;		//プログレスウィンドウ
    /// <summary>
    /// Native buffers of fd.GetFDataSize() doubles from Module1.calloc; they outlive the FData
    /// helpers so SetEr can migrate again, and ClearData or SurfaceProc free them.
    /// </summary>
    private double *fftr;		//周波数データ格納用メモリ（実数部）
    private double *ffti;		//周波数データ格納用メモリ（虚数部）

    private int[] Map;

    /// <summary>
    /// 初期状態では垂直・水平11測線、配置間隔5、誘電率8で動作する
    /// </summary>
    public Data3D()
    {
        // hasData stays false until Read2D or Read3DData runs to completion.
        hasData = false;
        VCount = 11;				//垂直測線数
        HCount = 11;				//水平測線数
        Pitch = 5;					//キャリア配置間隔
        Er = 8;						//比誘電率
        C0 = 2.99792458E8;			//真空中の電磁波速度

        // The message table must be loaded before SetType, because SetType's error paths take
        // their texts from GetMessage; the process exits when the table cannot be read.
        if (ReadMessageFile() < 0) Environment.Exit(0);

        // Type is still 0 here, so SetType(3) always loads the type 3 constants, STC table and
        // depth table; it returns 0 when either table fails to load, which ends the program below.
        int rt = this.SetType(3);	//初期状態はタイプ3を設定する

        Type = rt;

        if (rt == 0) //システムタイプが選択されていない場合
        {
            MessageBox.Show(GetMessage("TypeSelectErr") + "\r\n" + GetMessage("ApplicationQuit"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Environment.Exit(0);
        }
    }

    /// <summary>
    /// データ格納配列にデータが格納されているか否かを示す
    /// </summary>
    /// <returns>TRUE格納されている、FALSE格納されていない</returns>
    public Boolean HasData()
    {
        return hasData;
    }

    /// <summary>
    /// 深さ方向測定可能深さの確保
    /// </summary>
    /// <returns>探査深度</returns>
    public int GetMaxDepth()
    {
        // The row is the number of tenth-steps above minEr and column 511 the last time sample, so
        // the result is the deepest tabulated depth; e.g. Er 8 with minEr 2 reads row 60, and a
        // stored 1234 gives Floor(123.4) = 123.
        int i = Convert.ToInt32((Er - minEr) * 10);
        return Convert.ToInt32(Math.Floor(DepthTable[i, 511] * 0.1));
    }

    /// <summary>
    /// 入力された誘電率の確保
    /// </summary>
    /// <returns>誘電率</returns>
    public double GetEr()
    {
        return Er;
    }

    /// <summary>
    /// 誘電率を設定し、データがあればマイグレーションをやり直す
    /// </summary>
    /// <param name="er">誘電率</param>
    public void SetEr(double er)
    {
        // Er is stored as given, without clamping; DepthTable lookups in GetZcm and GetMaxDepth
        // expect it within GetErMin..GetErMax. With data loaded, migration reruns from the kept
        // fftr/ffti straight into MigData.
        Er = er;
        if (hasData)
        {
            // The fourth argument is ZeroShift in decimated samples, 17 / 4 = 4 by integer
            // division for type 3; the step arguments are the grid step times 0.01 and the block
            // time times 1E-09, for type 3 4 * 0.25 * 0.01 = 0.01 and 4 * 1.5625E-2 * 1E-09 =
            // 6.25E-11.
            FData fd = new FData(XSize, YSize, ZSize, ZeroShift / (IntervalZ + 1));
            fd.Migration(fftr, ffti, MigData, Er, (IntervalX + 1) * DX * 0.01, (IntervalZ + 1) * DZ * 1E-09);
            // Only the FData helper is disposed; fftr and ffti stay allocated for the next change
            // of Er.
            fd.Dispose();
        }
    }

    /// <summary>
    /// 誘電率の下限値
    /// minEr＝システムごとに設定される誘電率の下限値
    /// maxEr＝システムごとに設定される誘電率の上限値
    /// </summary>
    /// <returns></returns>
    public double GetErMin()
    {
        // SetType sets minEr 2 and maxEr 20 for each of its three types, which at 0.1 steps spans
        // the 181 rows MakeDepthTable95A writes.
        return minEr;
    }

    public double GetErMax()
    {
        return maxEr;
    }

    /// <summary>
    /// 垂直方向の倍率を確保
    /// </summary>
    /// <returns>倍率 ＜Y Size / X Size＞</returns>
    public double GetVpH()
    {
        // XSize is 0 before loading and after ClearData, so the ratio falls back to 1 instead of
        // dividing by zero; e.g. YSize 51 and XSize 101 give 0.505.
        if (XSize == 0) return 1;
        return (double)YSize / (double)XSize;
    }

    /// <summary>
    /// 断面モードの入力を確保
    /// </summary>
    /// <param name="mode">断面モード</param>
    public void SetMode(int mode)
    {
        // Mode 0 draws stored values as they are; any other value divides each sample by its STC
        // gain first, in every drawing method.
        Mode = mode;
    }

    public int GetMode()
    {
        return Mode;
    }

    /// <summary>
    /// 垂直測線数
    /// </summary>
    /// <returns>垂直測線数</returns>
    public int GetVCount()
    {
        return VCount;
    }

    /// <summary>
    /// 水平測線数
    /// </summary>
    /// <returns>水平測線数</returns>
    public int GetHCount()
    {
        return HCount;
    }

    /// <summary>
    /// キャリア配置間隔
    /// </summary>
    /// <returns>キャリア配置間隔</returns>
    public int GetPitch()
    {
        return Pitch;
    }

    /// <summary>
    /// Xサイズ　インターバルXの量　によって位置を判定
    /// </summary>
    /// <param name="x">X位置（0〜1）</param>
    /// <returns>計算後の値</returns>
    public double GetXcm(double x)
    {
        // x is a fraction of the width and the grid step is (IntervalX + 1) * DX; for type 3 with
        // XSize 201 and x 0.5 the result is 4 * 200 * 0.25 * 0.5 = 100.
        return (IntervalX + 1) * (XSize - 1) * DX * x;
    }

    /// <summary>
    /// Yサイズを起点に位置確定→yを返す
    /// </summary>
    /// <param name="y">Y位置（0〜1）</param>
    /// <returns>Y軸確定</returns>
    public double GetYcm(double y)
    {
        // Y uses the same step as X, since Make3DData sizes both axes from one spacing; e.g. type
        // 3 with YSize 51 and y 1 gives 4 * 50 * 0.25 = 50.
        return (IntervalX + 1) * (YSize - 1) * DX * y;
    }

    /// <summary>
    /// 誘電率ごとに計算された探索距離の算出
    /// </summary>
    /// <param name="z">位置</param>
    /// <returns>探索距離</returns>
    public double GetZcm(double z)
    {
        double dist;
        // Er below minEr is clamped to row 0 and z above 1 to column 511, which keeps both indexes
        // inside the table for in-range inputs.
        double er = Er - minEr;
        if (er < 0) er = 0;

        double tz = z;
        if (z > 1.0) tz = 1.0;
        // Example: Er 8.0 and z 0.5 read row 60 and column Convert.ToInt32(255.5) = 256 (halves
        // round to even), and a stored 1500 becomes 150.
        dist = DepthTable[Convert.ToInt32(er * 10), Convert.ToInt32(tz * 511)] * 0.1;

        // Negative table values come out as 0.
        if (dist < 0) dist = 0;
        return dist;
    }

    /// <summary>
    /// 連番の２次元測線ファイルを読み込み、3次元データを作成する
    /// </summary>
    /// <param name="v">垂直測線数</param>
    /// <param name="h">水平測線数</param>
    /// <param name="p">キャリアの配置間隔</param>
    /// <param name="er">誘電率モード</param>
    /// <param name="fileName">ファイルの名前</param>
    public void Read2D(int v, int h, int p, int er, string fileName)
    {
        // Holds the ChkEr estimate when er is not 0; ChkEr returns 0.0 when a trial failed.
        double sampleEr = 0;

        VCount = v;
        HCount = h;
        Pitch = p;
        ErMode = er;
        FileName = fileName;

        //ファイルの情報読み込み
        {
            // Only the second line of the chosen file is read; the text after its first colon
            // becomes the measurement date, and a line without a colon aborts before any data is
            // touched.
            StreamReader fp = new StreamReader(fileName);
            fp.ReadLine();
            String rec = fp.ReadLine();
            fp.Close();
            int p2 = rec.IndexOf(":") + 1;
            if (p2 == 0)
            {
                MessageBox.Show(GetMessage("Read2DFileErr"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MjDate = rec.Substring(p2, rec.Length - p2);
        }

        // adr goes to ProcMessage and is checked after every stage; a nonzero value stops the run
        // there, so hasData keeps its previous value.
        int[] adr = new int[1];
        //プログレスＢＡＲを表示
        {
            procMsg = new ProcMessage(adr, GetMessage("FrmProcTitle"), GetMessage("FrmProcButton"));
            procMsg.SetlblText(GetMessage("ProcMessage"));
            procMsg.Show();

            // Make3DData returns a negative value for a bad line count, too few files or a file
            // that failed to read, each after showing its own message, so only the window is
            // closed then.
            if (Make3DData() >= 0)
            {
                if (adr[0] != 0)
                {
                    MessageBox.Show(GetMessage("FrmProcStop"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    procMsg.Close();
                    return;
                }
                // Filter and AGC run twice each, alternating, on CompData in place, before the
                // frequency data is built.
                FData fd = new FData(XSize, YSize, ZSize, ZeroShift / (IntervalZ + 1));

                procMsg.SetMessage(GetMessage("ProcFilt"), 10);
                fd.Filter(CompData, FilterLow, FilterHigh, FilterWidth);
                if (adr[0] != 0)
                {
                    MessageBox.Show(GetMessage("FrmProcStop"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    procMsg.Close();
                    return;
                }

                Application.DoEvents();
                procMsg.SetMessage(GetMessage("ProcAGC"), 20);
                fd.AGC(CompData, SmplZ / (IntervalZ + 1), Span, Type, ZERO);
                if (adr[0] != 0)
                {
                    MessageBox.Show(GetMessage("FrmProcStop"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    procMsg.Close();
                    return;
                }

                procMsg.SetMessage(GetMessage("ProcFilt"), 25);
                fd.Filter(CompData, FilterLow, FilterHigh, FilterWidth);
                if (adr[0] != 0)
                {
                    MessageBox.Show(GetMessage("FrmProcStop"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    procMsg.Close();
                    return;
                }

                procMsg.SetMessage(GetMessage("ProcAGC"), 35);
                fd.AGC(CompData, SmplZ / (IntervalZ + 1), Span, Type, ZERO);
                if (adr[0] != 0)
                {
                    MessageBox.Show(GetMessage("FrmProcStop"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    procMsg.Close();
                    return;
                }

                procMsg.SetMessage(GetMessage("ProcMig"), 40);
                // calloc takes a count and an element size, so each buffer holds GetFDataSize()
                // zero-filled doubles of 8 bytes.
                fftr = (double*)Module1.calloc((uint)fd.GetFDataSize(), 8);
                ffti = (double*)Module1.calloc((uint)fd.GetFDataSize(), 8);
                fd.MakeFData(CompData, fftr, ffti);
                if (adr[0] != 0)
                {
                    MessageBox.Show(GetMessage("FrmProcStop"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    procMsg.Close();

                    fd.Dispose();
                    return;
                }

                // Same scaling as in SetEr: for type 3, MX = 4 * 0.25 * 0.01 = 0.01 and MT = 4 *
                // 1.5625E-2 * 1E-09 = 6.25E-11.
                double MX = (IntervalX + 1) * DX * 0.01;
                double MT = (IntervalZ + 1) * DZ * 1E-09;
                MigData = new int[CompData.Length];

                procMsg.SetMessage(GetMessage("ProcMig"), 50);
                // ErMode 0 migrates with the current Er clamped into minEr..maxEr; any other mode
                // estimates Er with ChkEr on a trimmed copy of CompData and keeps that estimate as
                // Er.
                if (ErMode == 0)
                {
                    if (Er < minEr) Er = minEr;
                    if (Er > maxEr) Er = maxEr;
                    fd.Migration(fftr, ffti, MigData, Er, MX, MT);
                }
                else
                {
                    // ChkInputData2 zeroes everything outside the central block and all small
                    // amplitudes, so the trial migrations are scored on strong reflections only.
                    int[] chkData = ChkInputData2(CompData, XSize, YSize, ZSize);
                    sampleEr = ChkEr(fftr, ffti, chkData, MX, MT);
                    // ChkEr returns exactly 0.0 only when a trial reported a zero score; that case
                    // is reported with the memory-error message.
                    if (sampleEr == 0.0)
                    {
                        MessageBox.Show(GetMessage("MomoryErr"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        procMsg.Close();
                        fd.Dispose();
                        return;
                    }
                    Er = sampleEr;
                    procMsg.SetMessage(GetMessage("ProcMig"), 70);
                    fd.Migration(fftr, ffti, MigData, Er, MX, MT);
                }

                procMsg.SetMessage(GetMessage("ProcMig"), 90);
                procMsg.Close();
                procMsg = null;

                fd.Dispose();
                // Set only after a complete run, so HasData reports true only when CompData and
                // MigData are both filled.
                hasData = true;
            }
            else
            {
                procMsg.Close();
            }
        }
    }

    /// <summary>
    /// ＹＺ平面の図形を作成
    /// </summary>
    /// <param name="X">X位置（0〜1）</param>
    /// <param name="sens">感度</param>
    /// <param name="mig">マイグレーション処理</param>
    /// <returns>プロット処理後のマップ</returns>
    public Bitmap GetXSlice(double X, int sens, Boolean mig)
    {
        int x;
        int y;

        int r;
        // Only the first SmplZ / (IntervalZ + 1) depth slices are drawn, 128 for type 3, although
        // the volume holds ZSize slices.
        int vz = SmplZ / (IntervalZ + 1);		//垂直実数
        double n;

        // X is a fraction of the width; e.g. XSize 51 and X 0.5 select column 25.
        x = Convert.ToInt32((XSize - 1) * X);
        // Each sensitivity step scales amplitude by about √2: sens 2 gives 1.414^2 ≈ 2.0 and sens
        // -2 about 0.5.
        n = Math.Pow(1.414, sens);

        // Depth runs left to right and Y bottom to top, because row YSize - y - 1 is written for
        // each y.
        Bitmap mp = new Bitmap(vz, YSize);

        if (Mode == 0) //幅重視
        {
            for (y = 0; y < YSize; y++)
            {
                for (int i = 0; i < vz; i++)
                {
                    if (mig) //マイグレーション有り
                    {
                        r = MigData[(YSize * i + y) * XSize + x];
                    }
                    else
                    {
                        r = CompData[(YSize * i + y) * XSize + x];
                    }
                    // Amplitudes centre on grey 128 and are clipped to 0..255; e.g. 100 at sens 2
                    // gives Convert.ToInt32(100 * 1.999 * 0.5) + 128 = 228.
                    r = Convert.ToInt32(r * n * 0.5) + 128;
                    if (r > 255) r = 255;
                    else if (r < 0) r = 0;

                    Color c = Color.FromArgb(r, r, r);
                    mp.SetPixel(i, YSize - y - 1, c);
                }
            }
        }
        else //高さ重視
        {
            for (y = 0; y < YSize; y++)
            {
                for (int i = 0; i < vz; i++)
                {
                    if (mig)
                    {
                        // Divides by the STC gain of the first raw sample in each averaged block,
                        // (IntervalZ + 1) * i, the per-depth gain ReadHSData applied before
                        // averaging.
                        r = Convert.ToInt32((double)MigData[(YSize * i + y) * XSize + x] / STC_A[(IntervalZ + 1) * i]);
                    }
                    else
                    {
                        r = Convert.ToInt32((double)CompData[(YSize * i + y) * XSize + x] / STC_A[(IntervalZ + 1) * i]);
                    }
                    r = Convert.ToInt32(r * n * 0.5) + 128;
                    if (r > 255) r = 255;
                    else if (r < 0) r = 0;

                    Color c = Color.FromArgb(r, r, r);
                    mp.SetPixel(i, YSize - y - 1, c);
                }
            }
        }

        return mp;
    }

    /// <summary>
    /// XZ平面の図形を作成
    /// </summary>
    /// <param name="Y">Y位置（0〜1）</param>
    /// <param name="sens">感度</param>
    /// <param name="mig">マイグレーション処理</param>
    /// <returns>プロット処理後のマップ</returns>
    public Bitmap GetYSlice(double Y, int sens, Boolean mig)
    {
        int x;
        int y;
        int r;
        int vz = SmplZ / (IntervalZ + 1);		//垂直実数
        // Width is XSize and height vz, so depth runs downward, and x is mirrored by writing
        // column XSize - x - 1.
        Bitmap mp = new Bitmap(XSize, vz);
        double n;

        // Y is a fraction of the depth across lines; e.g. YSize 51 and Y 0.3 select row 15.
        y = Convert.ToInt32((YSize - 1) * Y);
        n = Math.Pow(1.414, sens);

        if (Mode == 0)
        {
            for (int i = 0; i < vz; i++)
            {
                for (x = 0; x < XSize; x++)
                {
                    if (mig) //マイグレーション有り
                    {
                        r = MigData[(YSize * i + y) * XSize + x];
                    }
                    else
                    {
                        r = CompData[(YSize * i + y) * XSize + x];
                    }
                    r = Convert.ToInt32(r * n * 0.5) + 128;
                    if (r > 255) r = 255;
                    else if (r < 0) r = 0;

                    Color c = Color.FromArgb(r, r, r);
                    mp.SetPixel(XSize - x - 1, i, c);
                }
            }
        }
        else
        {
            for (int i = 0; i < vz; i++)
            {
                for (x = 0; x < XSize; x++)
                {
                    if (mig)
                    {
                        r = Convert.ToInt32((double)MigData[(YSize * i + y) * XSize + x] / STC_A[(IntervalZ + 1) * i]);
                    }
                    else
                    {
                        r = Convert.ToInt32((double)CompData[(YSize * i + y) * XSize + x] / STC_A[(IntervalZ + 1) * i]);
                    }
                    r = Convert.ToInt32(r * n * 0.5) + 128;
                    if (r > 255) r = 255;
                    else if (r < 0) r = 0;

                    Color c = Color.FromArgb(r, r, r);
                    mp.SetPixel(XSize - x - 1, i, c);
                }
            }
        }

        return mp;
    }

    /// <summary>
    /// 特定位置のみの図形を作成
    /// </summary>
    /// <param name="X">Ｘ位置</param>
    /// <param name="Y">Ｙ位置</param>
    /// <param name="w">横幅</param>
    /// <param name="h">縦幅</param>
    /// <param name="sens">感度</param>
    /// <param name="mode">マイグレーション処理の有無</param>
    /// <returns>ポイント情報</returns>
    public Point[] GetAMode(double X, double Y, int w, int h, int sens, Boolean mode)
    {
        int x;
        int y;
        int vz;
        Point[] lp;

        double n;

        // Returns one point per displayed depth sample, forming the trace at (x, y) inside a w by
        // h box.
        x = Convert.ToInt32((XSize - 1) * X);
        y = Convert.ToInt32((YSize - 1) * Y);
        vz = SmplZ / (IntervalZ + 1);
        n = Math.Pow(1.414, sens);
        lp = new Point[vz];

        if (Mode == 0) //幅重視
        {
            if (mode) //マイグレーション有り
            {
                // Amplitude becomes a horizontal offset from the centre w / 2 scaled by w / 768;
                // e.g. amplitude 128 at sens 0 with w 300 gives 128 * 300 / 768 = 50, so X = 200.
                double m = w;
                int mx = w / 2;
                int my = vz - 1;
                // j grows by h per sample and is divided by vz - 1, so the first point has Y 0 and
                // the last Y h, with integer division rounding the ones between down.
                for (int i = 0, j = 0; i < vz; i++, j += h)
                {
                    lp[i].X = Convert.ToInt32(MigData[(YSize * i + y) * XSize + x] * n * m / 768.0) + mx;
                    lp[i].Y = j / my;
                }
            }
            else
            {
                double m = w;
                int mx = w / 2;
                int my = vz - 1;
                for (int i = 0, j = 0; i < vz; i++, j += h)
                {
                    lp[i].X = Convert.ToInt32(CompData[(YSize * i + y) * XSize + x] * n * m / 768.0) + mx;
                    lp[i].Y = j / my;
                }
            }
        }
        else
        {
            if (mode)
            {
                double m = w;
                int mx = w / 2;
                int my = vz - 1;
                for (int i = 0, j = 0; i < vz; i++, j += h)
                {
                    // Same trace with the STC gain of each depth removed first, as in the slice
                    // views.
                    lp[i].X = Convert.ToInt32(((double)MigData[(YSize * i + y) * XSize + x] / STC_A[(IntervalZ + 1) * i]) * n * m / 768.0) + mx;
                    lp[i].Y = j / my;
                }
            }
            else
            {
                double m = w;
                int mx = w / 2;
                int my = vz - 1;
                for (int i = 0, j = 0; i < vz; i++, j += h)
                {
                    lp[i].X = Convert.ToInt32(((double)CompData[(YSize * i + y) * XSize + x] / STC_A[(IntervalZ + 1) * i]) * n * m / 768.0) + mx;
                    lp[i].Y = j / my;
                }
            }
        }

        return lp;
    }

    /// <summary>
    /// A線視野用の図の作成
    /// </summary>
    /// <param name="d0">A線下限値</param>
    /// <param name="d1">A線上限値</param>
    /// <param name="sens">感度</param>
    /// <returns>Bitmap</returns>
    public Bitmap GetViewA(int d0, int d1, int sens)
    {
        // Projects a depth band onto a plan image: each (x, y) pixel shows the strongest
        // reflection between depths d0 and d1.
        int c, x, y;
        int xSize = XSize;
        int yLen = YSize;

        if (d0 < 0) d0 = 0;
        if (d1 < 0) d1 = 0;

        int z0;		//垂直下限
        int z1;		//垂直上限
        int z;
        int y0;
        int d;
        double d5;

        // Depth to slice index: d / GetZcm(1) is the fraction of the deepest tabulated depth,
        // times SmplZ raw samples, divided by the block size; e.g. GetZcm(1) 100, d0 20 and d1 40
        // give 512 * 0.2 / 4 = 25.6 → 26 and 51 for type 3.
        z0 = Convert.ToInt32(SmplZ * (d0 / GetZcm(1)) / (IntervalZ + 1));
        z1 = Convert.ToInt32(SmplZ * (d1 / GetZcm(1)) / (IntervalZ + 1));
        d5 = Math.Pow(1.414, sens);

        Bitmap mp = new Bitmap(xSize, yLen);

        // Keeps the STC_A index (IntervalZ + 1) * z1 inside the table when d1 reaches the deepest
        // depth; e.g. type 3 with z1 128 would read entry 512, so z1 drops to 127.
        if ((IntervalZ + 1) * z1 >= STC_A.Length) z1--;
        if (Mode == 0)
        {
            for (x = 0; x < xSize; x++)
            {
                for (y = 0; y < yLen; y++)
                {
                    c = 0;
                    for (z = z0; z <= z1; z++)
                    {
                        d = MigData[(YSize * z + y) * XSize + x];
                        if (d > c) c = d;
                    }

                    // Mode 0 keeps the largest positive value (c starts at 0), subtracts 32 and
                    // doubles; e.g. c 100 at sens 0 gives 136, and peaks of 32 or less stay black.
                    c = Convert.ToInt32((c - 32) * d5) * 2;
                    if (c < 0) c = 0; else if (c > 255) c = 255;

                    Color co = Color.FromArgb(c, c, c);
                    mp.SetPixel(xSize - x - 1, yLen - y - 1, co);
                }
            }
        }
        else
        {
            for (x = 0; x < xSize; x++)
            {
                for (y = 0; y < yLen; y++)
                {
                    c = 0;
                    y0 = 0;
                    for (z = z0; z <= z1; z++)
                    {
                        // Other modes look for the most negative STC-corrected value instead,
                        // again starting from 0, so only negative peaks count.
                        d = Convert.ToInt32(MigData[(YSize * z + y) * XSize + x] / STC_A[(IntervalZ + 1) * z]);
                        if (d < c)
                        {
                            c = d;
                            y0 = z;
                        }
                    }

                    // e.g. c -30 at sens 0 gives (-10 + 30) * 8 = 160; peaks no lower than -10
                    // stay black.
                    c = Convert.ToInt32((-10 - c) * d5) * 8;
                    if (c < 0) c = 0; else if (c > 255) c = 255;

                    Color co = Color.FromArgb(c, c, c);
                    mp.SetPixel(xSize - x - 1, yLen - y - 1, co);
                }
            }
        }

        return mp;
    }

    /// <summary>
    /// Ｂ線視野用の図の作成
    /// </summary>
    /// <param name="d0">深さ下限値</param>
    /// <param name="d1">深さ上限値</param>
    /// <param name="sens">感度</param>
    /// <param name="ViewMode">全深度の反射位置を灰色で表示するか</param>
    /// <returns>Bitmap</returns>
    public Bitmap GetViewB(int d0, int d1, int sens, Boolean ViewMode)
    {
        // Colours each plan pixel by the depth of its strongest reflection within d0..d1,
        // optionally over a grey map of reflections found at any depth.
        int c, x, y;
        int xSize = XSize;
        int yLen = YSize;

        if (d0 < 0) d0 = 0;
        if (d1 < 0) d1 = 0;

        int z0;
        int z1;
        int z;
        int y0;
        int vz;
        int d;
        double n;

        z0 = Convert.ToInt32(SmplZ * (d0 / GetZcm(1)) / (IntervalZ + 1));
        z1 = Convert.ToInt32(SmplZ * (d1 / GetZcm(1)) / (IntervalZ + 1));
        vz = Convert.ToInt32((double)SmplZ / (IntervalZ + 1));	//垂直実数

        n = Math.Pow(1.414, sens);

        Bitmap mp = new Bitmap(xSize, yLen);

        if ((IntervalZ + 1) * z1 >= STC_A.Length) z1--;

        // The whole image starts black, so pixels below both thresholds stay black.
        for (x = 0; x < xSize; x++)
        {
            for (y = 0; y < yLen; y++)
            {
                mp.SetPixel(x, y, Color.Black);
            }
        }

        if (Mode == 0) //幅重視
        {
            // The grey pass scans every slice; pixels whose peak passes the colour threshold
            // become grey 96, and the colour pass then overwrites those with a qualifying peak
            // inside d0..d1.
            if (ViewMode)//ＭＡＸ値
            {
                for (x = 0; x < xSize; x++)
                {
                    for (y = 0; y < yLen; y++)
                    {
                        c = 0;
                        for (z = vz; z >= 0; z--)
                        {
                            d = MigData[(yLen * z + y) * xSize + x];
                            if (d > c) c = d;
                        }

                        // The threshold (c - 32) * n * 2 > 64 means that at sens 0 only a peak
                        // above 64 is marked.
                        if (Convert.ToInt32((c - 32) * n) * 2 > 64)
                        {
                            Color co = Color.FromArgb(96, 96, 96);
                            mp.SetPixel(xSize - x - 1, yLen - y - 1, co);
                        }
                    }
                }
            }
            for (x = 0; x < xSize; x++)
            {
                for (y = 0; y < yLen; y++)
                {
                    c = 0;
                    y0 = 0;
                    // y0 records the slice of the peak and changes only on a strictly larger
                    // value, so the shallowest of equal peaks wins.
                    for (z = z0; z <= z1; z++)
                    {
                        d = MigData[(yLen * z + y) * xSize + x];
                        if (d > c)
                        {
                            c = d;
                            y0 = z;
                        }
                    }

                    if (Convert.ToInt32((c - 32) * n) * 2 > 64)
                    {
                        // The peak slice becomes a fraction of vz, then a depth through GetZcm,
                        // then one of 16 colour steps across d0..d1; e.g. d0 20, d1 40 and depth
                        // 30 give 7.5, rounded to 8, and GetColor(8 / 15 ≈ 0.533) returns (0, 255,
                        // 53).
                        double ccm = Convert.ToInt32(GetZcm((double)y0 / (double)vz));
                        double col = ((double)(Convert.ToInt32(ccm) - d0) / (d1 - d0)) * 15;
                        col = (double)Convert.ToInt32(col) / 15.0;
                        Color co = GetColor(col);

                        mp.SetPixel(xSize - x - 1, yLen - y - 1, co);
                    }
                }
            }
        }
        else //高さ重視
        {
            if (ViewMode)
            {
                for (x = 0; x < xSize; x++)
                {
                    for (y = 0; y < yLen; y++)
                    {
                        c = 0;
                        for (z = 0; z < vz; z++)
                        {
                            d = Convert.ToInt32((double)MigData[(yLen * z + y) * xSize + x] / STC_A[(IntervalZ + 1) * z]);
                            if (d < c) c = d;
                        }

                        // For modes other than 0, at sens 0 a value of -11 or lower passes, since
                        // Convert.ToInt32(1) * 8 > 0 while -10 gives 0.
                        if (Convert.ToInt32((-10 - c) * n) * 8 > 0)
                        {
                            Color co = Color.FromArgb(96, 96, 96);
                            mp.SetPixel(xSize - x - 1, yLen - y - 1, co);
                        }
                    }
                }
            }
            for (x = 0; x < xSize; x++)
            {
                for (y = 0; y < yLen; y++)
                {
                    c = 0;
                    y0 = 0;
                    for (z = z0; z <= z1; z++)
                    {
                        d = Convert.ToInt32((double)MigData[(yLen * z + y) * xSize + x] / STC_A[(IntervalZ + 1) * z]);
                        if (d < c)
                        {
                            c = d;
                            y0 = z;
                        }
                    }

                    if (Convert.ToInt32((-10 - c) * n) * 8 > 0)
                    {
                        double ccm = Convert.ToInt32(GetZcm((double)y0 / (double)vz));
                        double col = ((double)(Convert.ToInt32(ccm) - d0) / (d1 - d0)) * 15;
                        col = (double)Convert.ToInt32(col) / 15.0;
                        Color co = GetColor(col);

                        mp.SetPixel(xSize - x - 1, yLen - y - 1, co);
                    }
                }
            }
        }

        return mp;
    }

    ///<summary>
    /// 0〜1の値に対応する表示色を返す
    ///</summary>
    ///<param name="x">0〜1の値</param>
    public Color GetColor(double x)
    {
        // Maps 0..1 onto red → yellow → green → cyan → blue with sine edges: 0 gives (255, 0, 0),
        // 0.125 gives (255, 180, 0), 0.25 yellow, 0.5 gives (0, 255, 0), 0.75 cyan and 1 gives (0,
        // 0, 255); values below 0 are drawn as 0.
        int r, g, b;

        if (x < 0.0)
        {
            x = 0.0;
        }
        if (x < 0.25){
            r = 255;
            g = Convert.ToInt32(Math.Sin(x * Math.PI * 2) * 255);
            b = 0;
        }
        else if (x < 0.5)
        {
            r = Convert.ToInt32(Math.Sin(x * Math.PI * 2) * 255);
            g = 255;
            b = 0;
        }
        else if (x < 0.75)
        {
            r = 0;
            g = 255;
            b = Convert.ToInt32(Math.Sin((x - 0.5) * Math.PI * 2) * 255);
        }
        else
        {
            r = 0;
            g = Convert.ToInt32(Math.Sin((1 - x) * Math.PI * 2) * 255);
            b = 255;
        }
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// IDに対応するメッセージを系の言語によって入力する
    /// </summary>
    /// <param name="ID">ID</param>
    /// <returns>メッセージ</returns>
    public String GetMessage(String ID)
    {
        int i;
        String rtn = "";
        // msgTable.Length is 100 for the 2 by 50 table, so the loop covers all 50 IDs; an unknown
        // ID yields the empty string.
        for (i = 0; i < msgTable.Length / 2; i++)
        {
            if (msgTable[0, i].CompareTo(ID) == 0)
            {
                rtn = msgTable[1, i];
                break;
            }
        }
        return rtn;
    }

    /// <summary>
    /// 測定日時を返す
    /// </summary>
    /// <returns>測定日</returns>
    public String GetMjDate()
    {
        return MjDate;
    }


    /// <summary>
    /// 3次元データおよびその他の設定値をファイルに出力
    /// </summary>
    /// <param name="filename">ファイルの名前</param>
    /// <param name="curX">カーソルX</param>
    /// <param name="curY">カーソルY</param>
    /// <param name="curZ">カーソルZ</param>
    /// <param name="viewTop">表示上端</param>
    /// <param name="viewWidth">表示幅</param>
    /// <param name="sens">感度</param>
    /// <param name="coreSize">コアサイズ</param>
    /// <param name="reverse">リバース</param>
    /// <param name="rotate">ローテイト</param>
    /// <param name="memA">メモA</param>
    /// <param name="memB">メモB</param>
    /// <param name="memC">メモC</param>
    /// <returns></returns>
    public int Save3DData(String filename, double curX, double curY, double curZ, int viewTop, int viewWidth,
        int sens, int coreSize, int reverse, int rotate, String memA, String memB, String memC)
    {
        // The header is written in the exact order Read3DData reads it, so adding or moving a
        // field means changing both methods together.
        BinaryWriter bw = new BinaryWriter(File.Open(filename, FileMode.Create));

        // BinaryWriter prefixes each string with its length, which BinaryReader.ReadString relies
        // on.
        bw.Write(MjDate);
        // Counts, intervals and view settings go out as single bytes and sizes as Int16, so
        // Convert throws OverflowException for values outside 0..255 or -32768..32767.
        bw.Write(Convert.ToByte(Type));
        bw.Write(Convert.ToByte(VCount));
        bw.Write(Convert.ToByte(HCount));
        bw.Write(Convert.ToByte(Pitch));
        bw.Write(Convert.ToByte(IntervalX));
        bw.Write(Convert.ToByte(IntervalZ));
        bw.Write(Convert.ToInt16(XSize));
        bw.Write(Convert.ToInt16(YSize));
        bw.Write(Convert.ToInt16(ZSize));
        bw.Write(Convert.ToByte(viewTop));
        bw.Write(Convert.ToByte(viewWidth));
        bw.Write(Convert.ToByte(sens));
        bw.Write(Convert.ToByte(coreSize));
        // Er is stored in tenths: 8.3 becomes 83, and Read3DData turns it back into 8.3.
        bw.Write(Convert.ToInt16(Er * 10));
        bw.Write(curX);
        bw.Write(curY);
        bw.Write(curZ);
        bw.Write(Convert.ToByte(Mode));
        bw.Write(Convert.ToByte(reverse));
        bw.Write(Convert.ToByte(rotate));
        bw.Write(memA);
        bw.Write(memB);
        bw.Write(memC);
        // Only the unmigrated CompData is written, as one Int16 per sample; Read3DData migrates it
        // again with the stored Er.
        foreach (int i in CompData)
        {
            bw.Write(Convert.ToInt16(i));
        }
        bw.Close();

        // Always returns 0; write errors surface as exceptions instead.
        return 0;
    }

    /// <summary>
    /// 3次元配列データとその他の設定値読み込み
    /// </summary>
    /// <param name="filename">ファイルの名前</param>
    /// <param name="cur">カーソル位置</param>
    /// <param name="view">表示設定</param>
    /// <param name="mem">メモ</param>
    /// <returns>0正常終了、-1エラー</returns>
    public int Read3DData(String filename, double[] cur, int[] view, String[] mem)
    {
        // If the file cannot be opened the current data is left as it is; a broken header or size
        // calls ClearData and drops it.
        BinaryReader br = null;
        try
        {
            br = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read));
        }
        catch (Exception e)
        {
            MessageBox.Show(GetMessage("3DReadErr") + "\r\n\r\n" + e.Message, "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return -1;
        }

        int i;
        int dlen;

        try
        {
            MjDate = br.ReadString();
            int StpType = Convert.ToInt32(br.ReadByte());
            // Forcing type 3 first makes any stored type other than 3 reload its constants and
            // tables even when it matches the current Type, while a stored 3 keeps the type 3 set
            // just ensured; DX, DZ and ZeroShift are not in the file and come from this set.
            Type = SetType(3);
            if (this.SetType(StpType) <= 0)
            {
                MessageBox.Show(GetMessage("3DReadErr"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
                br.Close();
                return -1;
            }
            Type = StpType;
            VCount = Convert.ToInt32(br.ReadByte());
            HCount = Convert.ToInt32(br.ReadByte());
            Pitch = Convert.ToInt32(br.ReadByte());
            IntervalX = Convert.ToInt32(br.ReadByte());
            IntervalZ = Convert.ToInt32(br.ReadByte());
            XSize = Convert.ToInt32(br.ReadInt16());
            YSize = Convert.ToInt32(br.ReadInt16());
            ZSize = Convert.ToInt32(br.ReadInt16());
            // view receives viewTop, viewWidth, sens and coreSize here and reverse and rotate at
            // index 4 and 5; cur gets the three cursor doubles and mem the three notes, so the
            // arrays need at least 6, 3 and 3 entries.
            view[0] = Convert.ToInt32(br.ReadByte());
            view[1] = Convert.ToInt32(br.ReadByte());
            view[2] = Convert.ToInt32(br.ReadByte());
            view[3] = Convert.ToInt32(br.ReadByte());

            Er = Convert.ToDouble(br.ReadInt16()) * 0.1;
            cur[0] = br.ReadDouble();
            cur[1] = br.ReadDouble();
            cur[2] = br.ReadDouble();
            Mode = Convert.ToInt32(br.ReadByte());
            view[4] = Convert.ToInt32(br.ReadByte());
            view[5] = Convert.ToInt32(br.ReadByte());
            mem[0] = br.ReadString();
            mem[1] = br.ReadString();
            mem[2] = br.ReadString();
        }
        catch (Exception)
        {
            //ヘッダの途中で切れている、または壊れているファイル
            MessageBox.Show(GetMessage("3DReadErr"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            br.Close();
            ClearData();
            return -1;
        }
        // Checks that the rest of the stream holds two bytes for every sample before allocating,
        // with a long product so the size cannot overflow int; e.g. 51 × 51 × 256 samples need
        // 1,331,712 bytes.
        if (XSize <= 0 || YSize <= 0 || ZSize <= 0
            || (long)XSize * YSize * ZSize * 2 > br.BaseStream.Length - br.BaseStream.Position)
        {
            MessageBox.Show(GetMessage("3DReadErr"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            br.Close();
            ClearData();
            return -1;
        }
        dlen = ZSize * YSize * XSize;
        CompData = new int[dlen];
        for (i = 0; i < ZSize * YSize * XSize; i++)
        {
            CompData[i] = Convert.ToInt32(br.ReadInt16());
        }
        br.Close();


        //Migration処理

        FData fd = new FData(XSize, YSize, ZSize, ZeroShift / (IntervalZ + 1));

        // Both buffers are tested for null, since calloc returns null when it cannot allocate;
        // ClearData then frees whichever one did succeed.
        fftr = (double*)Module1.calloc((uint)fd.GetFDataSize(), 8);
        ffti = (double*)Module1.calloc((uint)fd.GetFDataSize(), 8);
        if (fd.GetFDataSize() <= 0 || fftr == null || ffti == null)
        {
            MessageBox.Show(GetMessage("MomoryErr"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            fd.Dispose();
            ClearData();
            return -1;
        }
        fd.MakeFData(CompData, fftr, ffti);
        MigData = new int[CompData.Length];

        // Migrates with the stored Er as read, with the same step scaling as SetEr.
        fd.Migration(fftr, ffti, MigData, Er, (IntervalX + 1) * DX * 0.01, (IntervalZ + 1) * DZ * 1E-09);
        fd.Dispose();

        hasData = true;

        return 0; //正常終了
    }

    /// <summary>
    /// 格納したデータのクリア
    /// </summary>
    public void ClearData()
    {
        // Frees the native buffers and nulls the pointers so a second call never frees them twice;
        // ZSize and the type constants are left unchanged.
        hasData = false;
        XSize = 0;
        YSize = 0;
        FileName = "";
        CompData = null;
        MigData = null;
        if (fftr != null) Module1.free(fftr);
        if (ffti != null) Module1.free(ffti);
        fftr = null;
        ffti = null;
    }

    /// <summary>
    /// 3Dデータの生成
    /// </summary>
    /// <returns>0正常、-1測線数エラー、-2ファイル数不足</returns>
    private int Make3DData()
    {
        // first becomes the index of the chosen file among the sorted numbered files.
        int first = 0;
        String strScan;
        String[] files;
        procMsg.SetMessage(GetMessage("ProcFileChk"), 1);

        // Accepted layouts are at least two lines in both directions, or lines in one direction
        // only; e.g. VCount 1 with HCount 1 is rejected.
        if ((VCount > 1 && HCount > 1) || (VCount > 0 && HCount == 0) || (VCount == 0 && HCount > 0))
        {
            // Drops the last 12 characters of FileName and lists the files under what remains.
            files = Directory.GetFiles(FileName.Substring(0, FileName.Length - 12));

            int File_Count = 0, i;
            for (i = 0; i < files.Length; i++)
            {
                // Keeps only names ending in a dot and three digits, e.g. a name ending ".007";
                // any other name is set to null and skipped below.
                strScan = files[i].Substring(files[i].Length - 1);
                if (String.Compare(strScan, "0") >= 0 && String.Compare(strScan, "9") <= 0)
                {

                    strScan = files[i].Substring(files[i].Length - 2, 1);
                    if (String.Compare(strScan, "0") >= 0 && String.Compare(strScan, "9") <= 0)
                    {

                        strScan = files[i].Substring(files[i].Length - 3, 1);
                        if (String.Compare(strScan, "0") >= 0 && String.Compare(strScan, "9") <= 0)
                        {

                            strScan = files[i].Substring(files[i].Length - 4, 1);
                            if (String.Compare(strScan, ".") == 0)
                            {
                                File_Count++;
                                continue;
                            }
                        }
                    }
                }
                files[i] = null;
            }
            String[] wf = new String[File_Count];

            for (i = 0, File_Count = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                {
                    wf[File_Count] = files[i];
                    File_Count++;
                }
            }
            // Sorted names define the line order: the VCount vertical lines start at the chosen
            // file and the HCount horizontal lines follow straight after them.
            Array.Sort(wf);

            for (i = 0; i < wf.Length; i++)
            {
                // If FileName is not found, first stays 0 and reading starts at the first numbered
                // file.
                if (wf[i].Equals(FileName))
                {
                    first = i;
                    break;
                }
            }

            // e.g. 11 + 11 lines starting at index 3 need at least 25 numbered files.
            if (HCount + VCount + first > wf.Length)
            {
                MessageBox.Show(GetMessage("MeasureCountErr"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -2;
            }

            int[][] buf1 = null;
            int[][] buf2 = null;

            procMsg.SetMessage(GetMessage("ProcFileRead"), 2);

            if (VCount > 0)
            {
                buf1 = new int[VCount][];
                for (i = 0; i < VCount; i++)
                {
                    buf1[i] = ReadHSData(wf[first + i]); 	//垂直データ読み込み
                    if (buf1[i] == null) return -1;
                }
            }

            if (HCount > 0)
            {
                buf2 = new int[HCount][];
                for (i = 0; i < HCount; i++)
                {
                    buf2[i] = ReadHSData(wf[VCount + first + i]);	//水平データ読み込み
                    if (buf2[i] == null) return -1;
                }
            }

            procMsg.SetMessage(GetMessage("ProcAVG"), 3);
            // Subtracts a trimmed mean per depth from all lines in place, before any gridding.
            AverageProc(buf1, buf2, VCount, HCount);	//深さごとの平均値除去

            procMsg.SetMessage(GetMessage("Proc3D"), 5);
            if ((VCount > 1) && (HCount > 1))
            {
                // Each axis covers the span between outer lines at one point per (IntervalX + 1) *
                // DX; e.g. type 3 with Pitch 5 and 11 lines gives 5 * 10 / (4 * 0.25) + 1 = 51.
                XSize = Convert.ToInt32((double)(Pitch * (VCount - 1)) / ((IntervalX + 1) * DX)) + 1;
                YSize = Convert.ToInt32((double)((HCount - 1) * Pitch) / ((IntervalX + 1) * DX)) + 1;
            }
            else if ((VCount > 1) && (HCount == 0))
            {
                XSize = Convert.ToInt32(Pitch * (VCount - 1) / ((IntervalX + 1) * DX)) + 1;
                // With lines in one direction only, the other axis is the length of the longest
                // line, in traces.
                YSize = GetMaxLine(buf1, VCount);
            }
            else if ((HCount > 1) && (VCount == 0))
            {
                YSize = Convert.ToInt32(Pitch * (HCount - 1) / ((IntervalX + 1) * DX)) + 1;
                XSize = GetMaxLine(buf2, HCount);
            }
            else if ((VCount == 1) && (HCount == 0))
            {
                // A single line still gets an axis one pitch wide: type 3 with Pitch 5 gives 5 / 1
                // + 1 = 6 columns, each filled with a copy of the line below.
                XSize = Convert.ToInt32(Pitch / ((IntervalX + 1) * DX)) + 1;
                YSize = GetMaxLine(buf1, VCount);
            }
            else if ((HCount == 1) && (VCount == 0))
            {
                YSize = Convert.ToInt32(Pitch / ((IntervalX + 1) * DX)) + 1;
                XSize = GetMaxLine(buf2, HCount);
            }

            // Each line is cut or zero-padded to exactly the grid length so DataHokan can index
            // every trace; shorter lines end in zero traces.
            int[][] wbuf1 = new int[VCount][];
            for (i = 0; i < VCount; i++)
            {
                wbuf1[i] = new int[ZSize * YSize];
                int[] s = buf1[i];
                int len = s.Length;
                int size = ZSize * YSize;
                int mlen = len < size ? len : size;
                Array.Copy(s, wbuf1[i], mlen);
            }

            int[][] wbuf2 = new int[HCount][];
            for (i = 0; i < HCount; i++)
            {
                wbuf2[i] = new int[ZSize * XSize];
                int[] s = buf2[i];
                int len = s.Length;
                int size = ZSize * XSize;
                int mlen = len < size ? len : size;
                Array.Copy(s, wbuf2[i], mlen);
            }

            procMsg.SetMessage(GetMessage("Proc3D1"), 6);

            // Both buffers use DataHokan's layout, interpolation axis outermost, then trace along
            // the line, then depth; DataComposit turns that into the volume layout.
            int[] outbuf1 = new int[ZSize * YSize * XSize];
            int[] outbuf2 = new int[ZSize * YSize * XSize];

            //補間処理
            if (VCount > 1)
            {
                DataHokan(wbuf1, outbuf1, VCount, XSize, YSize, ZSize, Pitch);
            }
            else if (VCount == 1)
            {
                // The copy length ZSize * YSize equals the line's own length, because YSize came
                // from GetMaxLine over this single line.
                for (i = 0; i < XSize; i++)
                {
                    Array.Copy(buf1[0], 0, outbuf1, ZSize * YSize * i, ZSize * YSize);
                }
            }

            if (HCount > 1)
            {
                DataHokan(wbuf2, outbuf2, HCount, YSize, XSize, ZSize, Pitch);
            }
            else if (HCount == 1)
            {
                for (i = 0; i < YSize; i++)
                {
                    Array.Copy(buf2[0], 0, outbuf2, ZSize * XSize * i, ZSize * XSize);
                }
            }

            procMsg.SetMessage(GetMessage("ProcComp"), 7);
            CompData = new int[ZSize * YSize * XSize];
            // Any grid point with no nonzero data from either direction stays 0 in CompData.
            DataComposit(outbuf1, outbuf2, CompData);

            return 0;
        }
        else
        {
            MessageBox.Show(GetMessage("MeasureCountErr"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return -1;
        }
    }

    /// <summary>
    /// 垂直・水平測線データの合成
    /// </summary>
    /// <param name="X">垂直測線の補間データ</param>
    /// <param name="Y">水平測線の補間データ</param>
    /// <param name="outData">出力データ</param>
    private void DataComposit(int[] X, int[] Y, int[] outData)
    {
        // For grid point (w, h) the vertical-line data is read with x mirrored at (YSize * (XSize
        // - w - 1) + h) * ZSize and the horizontal-line data at (XSize * h + w) * ZSize.
        for (int h = 0; h < YSize; h++)
        {
            for (int w = 0; w < XSize; w++)
            {
                int wr, mr, wv, mv, mad, vec;
                wv = 0;
                mv = 0;
                for (int i = 0; i < ZSize; i++)
                {
                    wv += Math.Abs(X[(YSize * (XSize - w - 1) + h) * ZSize + i]);
                }

                // wr and mr flag whether that trace holds any nonzero sample; mad is 1 for
                // vertical only, 2 for horizontal only, 3 for both and 0 for neither, which leaves
                // the output zero.
                if (wv > 0) wr = 1;
                else wr = 0;
                for (int i = 0; i < ZSize; i++)
                {
                    mv += Math.Abs(Y[(XSize * h + w) * ZSize + i]);
                }
                if (mv > 0) mr = 1;
                else mr = 0;

                mad = wr + 2 * mr;
                vec = (YSize * (XSize - w - 1) + h) * ZSize;
                int vec2 = (XSize * h + w) * ZSize;
                int xv;
                // With both sources present, each depth sample takes whichever has the larger
                // magnitude, ties going to the horizontal one; e.g. 40 against -60 keeps -60.
                if (mad == 3)
                {
                    for (int i = 0; i < ZSize; i++)
                    {
                        xv = Math.Abs(Y[vec2]);
                        if (Math.Abs(X[vec + i]) > xv)
                        {
                            // Writes into the volume layout (YSize * i + h) * XSize + w.
                            outData[(YSize * i + h) * XSize + w] = X[vec + i];
                        }
                        else
                        {
                            outData[(YSize * i + h) * XSize + w] = Y[vec2];
                        }
                        vec2++;
                    }
                }
                else if (mad == 2)
                {
                    for(int i = 0; i < ZSize; i++)
                    {
                        outData[(YSize * i + h) * XSize + w] = Y[i + vec2];
                    }
                }
                else if (mad == 1)
                {
                    for(int i = 0; i < ZSize; i++)
                    {
                        outData[(YSize * i + h) * XSize + w] = X[i + vec];
                    }
                }

            }
        }
    }

    /// <summary>
    /// 測線データを配置方向に補間する
    /// </summary>
    /// <param name="data">測線データ</param>
    /// <param name="outData">補間後データ</param>
    /// <param name="x">測線数</param>
    /// <param name="xSize">補間方向データ数</param>
    /// <param name="ySize">測線方向データ数</param>
    /// <param name="zSize">深さ方向データ数</param>
    /// <param name="pitch">測線間隔</param>
    private void DataHokan(int[][] data, int[] outData, int x, int xSize, int ySize, int zSize, int pitch)
    {
        int h, j;
        double a;
        double[] ms = new double[4];
        double ofs, ofs2, am1, am2, am3;
        int mx;
        int y;
        int wc;
        int wp;
        int zc;
        for (mx = 0; mx < xSize; mx++)
        {
            // ofs2 is the output column's position measured in line spacings: for type 3 with
            // pitch 5, column mx lies at mx / 5, so column 7 is at 1.4 with wp 1 and fraction 0.4.
            ofs2 = (IntervalX + 1) * mx * DX * (1 / (double)pitch);
            wp = (int)ofs2;
            //ofsは小数部
            ofs = ofs2 - wp;
            // A fraction this small counts as lying on line wp, whose data is copied unchanged.
            if (ofs < 0.000001)
            {
                for (wc = 0; wc < ySize; wc++)
                {
                    for (y = 0; y < zSize; y++)
                    {
                        outData[(wc + mx * ySize) * zSize + y] = data[wp][wc * zSize + y];
                    }
                }
            }
            else if (ofs2 < 1)
            {
                ms[0] = 1 - ofs2;
                ms[1] = ofs2;

                for (wc = 0; wc < ySize; wc++)
                {
                    for (y = 0; y < zSize; y++)
                    {
                        outData[(wc + mx * ySize) * zSize + y] = Convert.ToInt32(data[wp + 1][wc * zSize + y] * ms[1] + data[wp][wc * zSize + y] * ms[0]);
                    }
                }
            }
            else if (ofs2 > (x - 2))
            {
                ms[0] = x - 1 - ofs2;
                ms[1] = ofs2 - x + 2;
                for (wc = 0; wc < ySize; wc++)
                {
                    for (y = 0; y < zSize; y++)
                    {
                        outData[(wc + mx * ySize) * zSize + y] = Convert.ToInt32(data[(x - 1)][wc * zSize + y] * ms[1] + data[x - 2][wc * zSize + y] * ms[0]);
                    }
                }
            }
            else
            {
                // Elsewhere lines wp - 1 to wp + 2 are mixed with a cubic kernel, 1 - 2t² + t³ for
                // distance t below 1 and 4 - 8t + 5t² - t³ from 1 to 2; for fraction 0.4 the
                // weights are -0.144, 0.744, 0.496 and -0.096, summing to 1.
                am1 = ofs + 1;
                if (am1 < 1) ms[0] = 1 - 2 * am1 * am1 + am1 * am1 * am1;
                else if (am1 < 2) ms[0] = 4 - 8 * am1 + 5 * am1 * am1 - am1 * am1 * am1;
                else ms[0] = 0;
                am2 = ofs;

                if (am2 < 1) ms[1] = 1 - 2 * am2 * am2 + am2 * am2 * am2;
                else if (am2 < 2) ms[1] = 4 - 8 * am2 + 5 * am2 * am2 - am2 * am2 * am2;
                else ms[1] = 0;

                am3 = 1 - ofs;
                if (am3 < 1) ms[2] = 1 - 2 * am3 * am3 + am3 * am3 * am3;
                else if (am3 < 2) ms[2] = 4 - 8 * am3 + 5 * am3 * am3 - am3 * am3 * am3;
                else ms[2] = 0;

                // ofs is reused as the distance 2 - ofs to line wp + 2, so it no longer holds the
                // fraction after this point.
                ofs = 2 - ofs;
                if (ofs < 1) ms[3] = 1 - 2 * ofs * ofs + ofs * ofs * ofs;
                else if (ofs < 2) ms[3] = 4 - 8 * ofs + 5 * ofs * ofs - ofs * ofs * ofs;
                else ms[3] = 0;

                for (zc = 0; zc < ySize; zc++)
                {
                    for (y = 0; y < zSize; y++)
                    {
                        a = 0;
                        for (h = 0, j = wp - 1; h < 4; h++)
                        {
                            // Outer weights are negative, so outputs can overshoot the values of
                            // the neighbouring lines.
                            a += data[j + h][zc * zSize + y] * ms[h];
                        }
                        outData[(zc + mx * ySize) * zSize + y] = Convert.ToInt32(a);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 断面のサイズの決定へ
    /// </summary>
    /// <param name="Data">断面データ</param>
    /// <param name="Count">カウント数</param>
    /// <returns>断面データサイズ</returns>
    private int GetMaxLine(int[][] Data, int Count)
    {
        // Returns the longest line in traces, counting ZSize values per trace; e.g. lines of 5120
        // and 7680 values give 30 for ZSize 256.
        int i, len;
        int rt = 0;
        for (i = 0; i < Count; i++)
        {
            len = Data[i].Length / ZSize;
            rt = len > rt ? len : rt;
        }
        return rt;
    }

    /// <summary>
    /// 深さごとの平均電力からAGC補正を行う
    /// </summary>
    /// <param name="V">垂直測線データ</param>
    /// <param name="H">水平測線データ</param>
    /// <param name="VCount">垂直測線数</param>
    /// <param name="HCount">水平測線数</param>
    /// <param name="d">深さ方向サンプル数</param>
    /// <param name="span">平均化窓長</param>
    /// <param name="NoiseFloor">ノイズレベル</param>
    private void AGCProc(int[][] V, int[][] H, int VCount, int HCount, int d, int span, int NoiseFloor)
    {
        // Works in three passes: mean power per depth in dB over samples louder than NoiseFloor, a
        // moving average of that curve, then a gain per depth applied in place followed by a
        // rescale that makes the largest positive value 255.
        double[] f = new double[d];

        int i, j, l;
        double p, m;
        int n;
        double[] x = new double[d];

        for (i = 0; i < d; i++)
        {
            p = 0;
            n = 0;
            if (VCount > 0)
            {
                for (j = 0; j < VCount; j++)
                {
                    int len = V[j].Length / ZSize;
                    for (int k = 0; k < len; k++)
                    {
                        m = V[j][ZSize * k + i];
                        if (Math.Abs(m) > NoiseFloor)
                        {
                            p += m * m;
                            n += 1;
                        }
                    }
                }
            }
            if (HCount > 0)
            {
                for (j = 0; j < HCount; j++)
                {
                    int len = H[j].Length / ZSize;
                    for (int k = 0; k < len; k++)
                    {
                        m = H[j][ZSize * k + i];
                        if (Math.Abs(m) > NoiseFloor)
                        {
                            p += m * m;
                            n += 1;
                        }
                    }
                }
            }

            // e.g. samples 100 and -100 give p / n = 10000, i.e. 40 dB; a depth with no sample
            // above NoiseFloor, or zero power, gets -100.
            if ((n != 0) && ((p / n) != 0))
                f[i] = (Math.Log10(p / n) * 10);
            else
                f[i] = -100;
        }

        // The running sum starts with f[0 .. span - 1], so d must be at least span; the window
        // then reaches up to span samples ahead of j and drops samples more than span behind it,
        // with i counting how many are summed.
        p = 0;
        i = 0;
        for (j = 0; j < span; j++)
        {
            p += f[j];
            i++;
        }
        for (j = 0; j < d; j++)
        {
            if (j + span < d)
            {
                p += f[j + span];
                i++;
            }

            if (j - span > 0)
            {
                p -= f[j - span - 1];
                i--;
            }

            x[j] = p / i;
        }

        int Max = 0;
        switch (Type)
        {
            case 1:
                if (VCount > 0)
                {
                    for (i = 0; i < VCount; i++)
                    {
                        int len = V[i].Length / ZSize;
                        for (j = 0; j < len; j++)
                        {
                            for (l = 0; l < d; l++)
                            {
                                // Gain is 10^((x - 30) / -20): a smoothed level of 50 dB gives 0.1
                                // and 10 dB gives 10, so loud depths are lowered and weak ones
                                // raised; type 1 then clips to -ZERO .. ZERO - 1.
                                V[i][ZSize * j + l] = Convert.ToInt32(Math.Pow(10.0, (x[l] - 30.0) / -20.0) * V[i][ZSize * j + l]);

                                if (V[i][ZSize * j + l] > ZERO - 1) V[i][ZSize * j + l] = ZERO - 1;
                                if (V[i][ZSize * j + l] < -ZERO) V[i][ZSize * j + l] = -ZERO;

                                if (V[i][ZSize * j + l] > Max) Max = V[i][ZSize * j + l];
                            }
                        }
                    }
                }
                if (HCount > 0)
                {
                    for (i = 0; i < HCount; i++)
                    {
                        int len = H[i].Length / ZSize;
                        for (j = 0; j < len; j++)
                        {
                            for (l = 0; l < d; l++)
                            {
                                H[i][ZSize * j + l] = Convert.ToInt32(Math.Pow(10.0, (x[l] - 30.0) / -20.0) * H[i][ZSize * j + l]);

                                if (H[i][ZSize * j + l] > ZERO - 1) H[i][ZSize * j + l] = ZERO - 1;
                                if (H[i][ZSize * j + l] < -ZERO) H[i][ZSize * j + l] = -ZERO;

                                if (H[i][ZSize * j + l] > Max) Max = H[i][ZSize * j + l];
                            }
                        }
                    }
                }
                break;

            case 2:
                if (VCount > 0)
                {
                    for (i = 0; i < VCount; i++)
                    {
                        int len = V[i].Length / ZSize;
                        for (j = 0; j < len; j++)
                        {
                            for (l = 0; l < d; l++)
                            {
                                // Type 2 applies the same gain without clipping.
                                V[i][ZSize * j + l] = Convert.ToInt32(Math.Pow(10.0, (x[l] - 30.0) / -20.0) * V[i][ZSize * j + l]);

                                if (V[i][ZSize * j + l] > Max) Max = V[i][ZSize * j + l];
                            }
                        }
                    }
                }
                if (HCount > 0)
                {
                    for (i = 0; i < HCount; i++)
                    {
                        int len = H[i].Length / ZSize;
                        for (j = 0; j < len; j++)
                        {
                            for (l = 0; l < d; l++)
                            {
                                H[i][ZSize * j + l] = Convert.ToInt32(Math.Pow(10.0, (x[l] - 30.0) / -20.0) * H[i][ZSize * j + l]);

                                if (H[i][ZSize * j + l] > Max) Max = H[i][ZSize * j + l];
                            }
                        }
                    }
                }
                break;

            case 3:
                if (VCount > 0)
                {
                    for (i = 0; i < VCount; i++)
                    {
                        int len = V[i].Length / ZSize;
                        for (j = 0; j < len; j++)
                        {
                            for (l = 0; l < d; l++)
                            {
                                // Type 3 caps the gain at 10, reached by levels below 10 dB, and
                                // clips like type 1.
                                if (Math.Pow(10.0, (x[l] - 30.0) / -20.0) > 10) V[i][ZSize * j + l] = (Convert.ToInt32(V[i][ZSize * j + l] * 10.0));
                                else V[i][ZSize * j + l] = Convert.ToInt32(Math.Pow(10.0, (x[l] - 30.0) / -20.0) * V[i][ZSize * j + l]);

                                if (V[i][ZSize * j + l] > ZERO - 1) V[i][ZSize * j + l] = ZERO - 1;
                                if (V[i][ZSize * j + l] < -ZERO) V[i][ZSize * j + l] = -ZERO;

                                if (V[i][ZSize * j + l] > Max) Max = V[i][ZSize * j + l];
                            }
                        }
                    }
                }
                if (HCount > 0)
                {
                    for (i = 0; i < HCount; i++)
                    {
                        int len = H[i].Length / ZSize;
                        for (j = 0; j < len; j++)
                        {
                            for (l = 0; l < d; l++)
                            {
                                if (Math.Pow(10.0, (x[l] - 30.0) / -20.0) > 10) H[i][ZSize * j + l] = (Convert.ToInt32(H[i][ZSize * j + l] * 10.0));
                                else H[i][ZSize * j + l] = Convert.ToInt32(Math.Pow(10.0, (x[l] - 30.0) / -20.0) * H[i][ZSize * j + l]);

                                if (H[i][ZSize * j + l] > ZERO - 1) H[i][ZSize * j + l] = ZERO - 1;
                                if (H[i][ZSize * j + l] < -ZERO) H[i][ZSize * j + l] = -ZERO;

                                if (H[i][ZSize * j + l] > Max) Max = H[i][ZSize * j + l];
                            }
                        }
                    }
                }
                break;
        }

        if (VCount > 0)
        {
            for (i = 0; i < VCount; i++)
            {
                int len = V[i].Length / ZSize;
                for (j = 0; j < len; j++)
                {
                    // Every value is scaled by 255 / Max, Max being the largest positive value
                    // after gain; e.g. Max 1020 turns 510 into 127.5, which rounds to 128.
                    p = 1.0 / Max;
                    for (l = 0; l < d; l++)
                    {
                        V[i][ZSize * j + l] = Convert.ToInt32(V[i][ZSize * j + l] * p * 255);
                    }
                }
            }
        }
        if (HCount > 0)
        {
            for (i = 0; i < HCount; i++)
            {
                int len = H[i].Length / ZSize;
                for (j = 0; j < len; j++)
                {
                    p = 1.0 / Max;
                    for (l = 0; l < d; l++)
                    {
                        H[i][ZSize * j + l] = Convert.ToInt32(H[i][ZSize * j + l] * p * 255);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 深さごとに外れ値を除いた平均値を求め、各データから差し引く
    /// </summary>
    private void AverageProc(int[][] V, int[][] H, int VCount, int HCount)
    {
        int i, j, l;
        int[] x = new int[ZSize];
        int n;
        int u, w;
        int d;
        int l0;
        int l1;
        int n0;
        int n1;

        // For each depth i a mean is refined ten times with a shrinking window, and the final mean
        // is then subtracted from every trace of every line.
        for (i = 0; i < ZSize; i++)	//i はサンプル数
        {
            // The first window (-2048, 2047) is the full centred 12-bit range, so at the start
            // only values on its very edges are left out.
            l0 = -2048;
            l1 = 2047;
            u = 10;
            d = 0;
            while (u > 0)
            {
                n = 0;
                l = 0;
                d = 0;
                if (VCount > 0)
                {
                    for (j = 0; j < VCount; j++)
                    {
                        int len = V[j].Length / ZSize;
                        for (w = 0; w < len; w++)
                        {
                            n0 = V[j][ZSize * w + i];
                            // Samples outside the window add 0 to the sum but still count in l,
                            // which pulls the mean toward 0; x[i] only holds the current value.
                            if ((n0 > l0) && (n0 < l1))
                            {
                                x[i] = n0;
                            }
                            else if (n0 <= l0)
                            {
                                x[i] = 0;
                            }
                            else if (n0 >= l1)
                            {
                                x[i] = 0;
                            }
                            n = n + x[i];
                            l = l + 1;
                        }
                    }
                }
                if (HCount > 0)
                {
                    for (j = 0; j < HCount; j++)
                    {
                        int len = H[j].Length / ZSize;
                        for (w = 0; w < len; w++)
                        {
                            n1 = H[j][ZSize * w + i];
                            if ((n1 > l0) && (n1 < l1))
                            {
                                x[i] = n1;
                            }
                            else if (n1 <= l0)
                            {
                                x[i] = 0;
                            }
                            else if (n1 >= l1)
                            {
                                x[i] = 0;
                            }
                            n = n + x[i];
                            l = l + 1;
                        }
                    }
                }

                d = 0;

                if (l > 0)
                {
                    // Integer division truncates; e.g. samples 10, 12, 14 and 1000 give 1036 / 4 =
                    // 259.
                    d = n / l;
                }

                n = 0;
                if (VCount > 0)
                {
                    for (j = 0; j < VCount; j++)
                    {
                        int len = V[j].Length / ZSize;
                        for (w = 0; w < len; w++)
                        {
                            if (((V[j][ZSize * w + i] > l0) & (V[j][ZSize * w + i] < l1)))
                            {
                                // n becomes the largest distance from d among the samples still
                                // inside the window.
                                if (Math.Abs(V[j][ZSize * w + i] - d) > n)
                                {
                                    n = Math.Abs(V[j][ZSize * w + i] - d);
                                }
                            }
                        }
                    }
                }
                if (HCount > 0)
                {
                    for (j = 0; j < HCount; j++)
                    {
                        int len = H[j].Length / ZSize;
                        for (w = 0; w < len; w++)
                        {
                            if (((H[j][ZSize * w + i] > l0) & (H[j][ZSize * w + i] < l1)))
                            {
                                if (Math.Abs(H[j][ZSize * w + i] - d) > n)
                                {
                                    n = Math.Abs(H[j][ZSize * w + i] - d);
                                }
                            }
                        }
                    }
                }

                // The next window is d ± 0.9 × that distance; in the example, distance 741 gives
                // (259 - 667, 259 + 667), which excludes 1000 on the next pass and makes the mean
                // 36 / 4 = 9.
                double m = Convert.ToDouble(n) * 0.9;
                l0 = d - Convert.ToInt32(m);
                l1 = Convert.ToInt32(m) + d;
                u = u - 1;
            }


            if (VCount > 0)
            {
                for (j = 0; j < VCount; j++)
                {
                    int len = V[j].Length / ZSize;
                    for (w = 0; w < len; w++)
                    {
                        // Only the mean from the tenth pass is subtracted.
                        V[j][ZSize * w + i] = V[j][ZSize * w + i] - d;
                    }
                }
            }
            if (HCount > 0)
            {
                for (j = 0; j < HCount; j++)
                {
                    int len = H[j].Length / ZSize;
                    for (w = 0; w < len; w++)
                    {
                        H[j][ZSize * w + i] = H[j][ZSize * w + i] - d;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ２次元測線ファイルを読み込み、STC補正と間引きをしたデータを返す
    /// </summary>
    /// <param name="fileName">ファイルの名前</param>
    /// <returns>解析済みデータ</returns>
    private int[] ReadHSData(String fileName)
    {
        int i;
        Byte[] filebuf;
        int[] ad = null;
        FileStream fs = null;
        try
        {
            // Reads the whole file into memory; on failure a message is shown and null is
            // returned, which Make3DData treats as a read error.
            fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            filebuf = new Byte[Convert.ToInt32(fs.Length)];
            fs.Read(filebuf, 0, Convert.ToInt32(fs.Length));
        }
        catch (Exception e)
        {
            MessageBox.Show(GetMessage("Read2DFileErr") + "\r\n" + e.Message, "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ad;
        }
        finally
        {
            if (fs != null)
                fs.Close();
        }

        int fileType;
        // The character 12 from the end of the path picks the layout: "B" means packed binary
        // (changeFormat type 0), anything else hex text (type 1).
        if (fileName.Substring(fileName.Length - 12, 1).Equals("B"))
        {
            fileType = 0;
        }
        else
        {
            fileType = 1;
        }


        //初期位置
        int bufins = 2;

        //システムの選択
        while (true)
        {
            // Looks for a seven-character model signature starting within the first 20 bytes; the
            // first match selects SetType 3, 2 or 1, and Type stays 0 if none is found. Each file
            // sets the type again, replacing the sampling constants used for the lines that
            // follow.
            if ((filebuf[bufins - 2] == 'N') && (filebuf[bufins - 1] == 'J') && (filebuf[bufins] == 'J')
                && (filebuf[bufins + 1] == '-') && (filebuf[bufins + 2] == '1') && (filebuf[bufins + 3] == '0') && (filebuf[bufins + 4] == '5'))
            {
                Type = SetType(3);
                break;
            }
            else if ((filebuf[bufins - 2] == 'N') && (filebuf[bufins - 1] == 'J') && (filebuf[bufins] == 'J')
                && (filebuf[bufins + 1] == '-') && (filebuf[bufins + 2] == '9') && (filebuf[bufins + 3] == '5') && (filebuf[bufins + 4] == 'B'))
            {
                Type = SetType(2);
                break;
            }
            else if ((filebuf[bufins - 2] == 'N') && (filebuf[bufins - 1] == 'J') && (filebuf[bufins] == 'J')
                && (filebuf[bufins + 1] == '-') && (filebuf[bufins + 2] == '9') && (filebuf[bufins + 3] == '5') && (filebuf[bufins + 4] == 'A'))
            {
                Type = SetType(1);
                break;
            }
            else
            {
                Type = 0;
            }
            bufins++;
            if (bufins - 2 >= 20)
            {
                break;
            }
        }

        if (Type == 0)//見つからなかった場合
        {
            MessageBox.Show(GetMessage("TypeSelectErr"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ad;
        }

        int[] outbuf = changeFormat(filebuf, fileType);

        //切りだし
        int WSizeZ;
        int[] dat1;
        // WSizeZ counts the traces left after skipping the first SFCount; e.g. type 3 with 1000
        // traces of 512 samples keeps 998.
        WSizeZ = (outbuf.Length / SmplZ) - SFCount;

        dat1 = new int[SmplZ * WSizeZ];

        for (i = 0; i < WSizeZ; i++)
        {
            int bufs = SmplZ * i;
            int setd = (SFCount + i) * SmplZ;
            int j;
            for (j = 0; j < SmplZ; j++)
            {
                // Each kept trace has trace 0 subtracted sample by sample, is multiplied by the
                // STC gain of its depth and by 1.414², about 2.
                dat1[bufs + j] = Convert.ToInt32(STC_A[j] * (outbuf[setd + j] - outbuf[j]) * 1.414 * 1.414);
            }
        }

        //間引き処理
        int m = WSizeZ / (IntervalX + 1);
        // Decimation keeps WSizeZ / (IntervalX + 1) traces of ZSize slots each, of which only the
        // first SmplZ / (IntervalZ + 1) are filled; for type 3, 998 traces become 249 and 512
        // samples become 128 in a 256 slot, the rest staying 0.
        ad = new int[ZSize * m];
        // stz rounds SmplZ down to whole blocks so a partial block at the bottom is dropped; for
        // type 1, with blocks of 1, all 143 samples are kept.
        int stz = SmplZ / (IntervalZ + 1) * (IntervalZ + 1);
        for (int w = 0, t = 0, mm = 0; w < m; w++, t += IntervalX + 1)
        {
            mm = 0;
            for (i = 0; i < stz; i += IntervalZ + 1)
            {
                for (int s = 0; s < IntervalX + 1; s++)
                {
                    for (int tt = 0; tt < IntervalZ + 1; tt++)
                    {
                        ad[mm + ZSize * w] += dat1[SmplZ * (t + s) + tt + i];
                    }
                }
                // Each output value is the integer mean of an (IntervalX + 1) by (IntervalZ + 1)
                // block, 16 raw values for type 3 and 2 for type 1.
                ad[mm + ZSize * w] = ad[mm + ZSize * w] / ((IntervalZ + 1) * (IntervalX + 1));

                mm = mm + 1;
            }
        }
        return ad;
    }

    /// <summary>
    /// ローデータ取込時のプロトコル
    /// </summary>
    /// <param name="tmp">データ配列</param>
    /// <param name="type">フォーマット形式</param>
    /// <returns>返還後のデータ配列</returns>
    private int[] changeFormat(Byte[] tmp, int type)
    {
        int length;
        int i, j;
        int ins;
        int dx, hx, x2, x3, wtype;
        int[] outbuf;
        int xcnt, zcnt;
        int ofset = 0;
        if (type == 0)
        {
            ins = 0;
            length = tmp.Length;
            int d = length - 3;
            if (0 < d)
            {
                // Data starts 8 bytes after the first "END" marker; without a marker it starts at
                // byte 0.
                while (ins < d && (tmp[ins] != 'E' || tmp[ins + 1] != 'N' || tmp[ins + 2] != 'D'))
                {
                    ins++;
                }
                if (ins < d) ofset = ins + 8;
            }

            wtype = FSmplZ;
            // Each trace takes FSmplZ bytes, and a trailing partial trace is ignored.
            length = (tmp.Length - ofset) / wtype;
            outbuf = new int[SmplZ * length];
            // Type 1 traces of 217 bytes hold 143 samples: byte 0 is skipped, 71 three-byte groups
            // give 142 samples, and the last sample uses the high nibble of byte 214 with byte
            // 215.
            if (Type == 1)
            {
                for (ins = 0; ins < length; ins++)
                {
                    xcnt = 0;
                    wtype = FSmplZ;
                    zcnt = wtype * ins + ofset;
                    dx = SmplZ * ins;
                    if (1 < wtype - 3)
                    {
                        i = dx;
                        for (j = zcnt + 2; j - zcnt - 1 < FSmplZ - 3; j += 3)
                        {
                            x2 = tmp[j - 1];
                            hx = tmp[j + 1];
                            // A group of bytes a, b, c packs two 12-bit samples, (a's high
                            // nibble)·256 + b and (a's low nibble)·256 + c; e.g. 0xAB, 0xCD, 0xEF
                            // give 0xACD = 2765 and 0xBEF = 3055, which become 717 and 1007 after
                            // subtracting ZERO.
                            outbuf[i] = (tmp[j] | (x2 & 240) << 4) - ZERO;
                            xcnt++;
                            i++;
                            outbuf[i] = ((x2 & 15) << 8 | hx) - ZERO;
                            xcnt++;
                            i++;
                        }
                    }
                    wtype = FSmplZ - 3;
                    outbuf[dx + xcnt] = (tmp[zcnt + wtype + 1] | (tmp[zcnt + wtype] & 240) << 4) - ZERO;
                }
            }
            else
            {
                // Types 2 and 3 use 769-byte traces: byte 0 is skipped and 256 groups give the 512
                // samples of SmplZ.
                for (ins = 0; ins < length; ins++)
                {
                    wtype = FSmplZ;
                    zcnt = wtype * ins + ofset;
                    dx = SmplZ * ins;
                    if (1 < wtype)
                    {
                        i = dx;
                        for (j = zcnt + 2; j - zcnt - 1 < FSmplZ; j += 3)
                        {
                            hx = tmp[j - 1];
                            x2 = tmp[j + 1];
                            outbuf[i] = (tmp[j] | (hx & 240) << 4) - ZERO;
                            i++;
                            outbuf[i] = ((hx & 15) << 8 | x2) - ZERO;
                            i++;
                        }
                    }
                }
            }
        }
        else
        {
            j = 0;
            length = tmp.Length;
            int d = length - 3;
            if (0 < d)
            {
                while (j < d && (tmp[j] != 'E' || tmp[j + 1] != 'N' || tmp[j + 2] != 'D'))
                {
                    j++;
                }
                // In the hex layout the data starts 5 characters after "END".
                if (j < d) ofset = j + 5;
            }

            wtype = FSmplZ;
            // Each original byte takes 4 characters, of which the first two are its hex digits, so
            // a trace is FSmplZ × 4 characters and byte k starts at character 4k.
            ins = wtype * 4;
            length = (tmp.Length - ofset) / ins;
            outbuf = new int[SmplZ * length];
            int mk;
            if (Type == 1)
            {
                for (ins = 0; ins < length; ins++)
                {
                    xcnt = 0;
                    j = FSmplZ * ins * 4 + ofset;
                    dx = SmplZ * ins;
                    for (i = 4; i < FSmplZ * 4 - 12; i += 12)
                    {
                        // Same unpacking as the binary layout: the nibble byte's high digit
                        // becomes the top four bits of the first sample and its low digit those of
                        // the second.
                        mk = hextoint(tmp[j + i]) << 8;
                        hx = hextoint(tmp[j + i + 1]) << 8;
                        x2 = (hextoint(tmp[j + i + 4]) << 4) + hextoint(tmp[j + i + 5]);
                        x3 = (hextoint(tmp[j + i + 8]) << 4) + hextoint(tmp[j + i + 9]);

                        outbuf[dx + xcnt] = (mk | x2) - ZERO;
                        xcnt++;
                        outbuf[dx + xcnt] = (x3 | hx) - ZERO;
                        xcnt++;
                    }

                    // The lone last type 1 sample again comes from bytes 214 and 215 of the trace.
                    i = j + FSmplZ * 4 - 12;
                    mk = hextoint(tmp[i]) << 8;
                    x2 = (hextoint(tmp[i + 4]) << 4) + hextoint(tmp[i + 5]);
                    outbuf[dx + xcnt] = (x2 | mk) - ZERO;
                }
            }
            else
            {
                for (ins = 0; ins < length; ins++)
                {
                    xcnt = 0;
                    j = FSmplZ * ins * 4 + ofset;
                    dx = SmplZ * ins;
                    for (i = 4; i < FSmplZ * 4; i += 12)
                    {
                        mk = hextoint(tmp[j + i]) << 8;
                        hx = hextoint(tmp[j + i + 1]) << 8;
                        x2 = (hextoint(tmp[j + i + 4]) << 4) + hextoint(tmp[j + i + 5]);
                        x3 = (hextoint(tmp[j + i + 8]) << 4) + hextoint(tmp[j + i + 9]);

                        outbuf[dx + xcnt] = (mk | x2) - ZERO;
                        xcnt++;
                        outbuf[dx + xcnt] = (x3 | hx) - ZERO;
                        xcnt++;
                    }
                }
            }
        }

        return outbuf;
    }

    /// <summary>
    /// 16進数をint型に変換する
    /// </summary>
    /// <param name="c">16進数表現の数値</param>
    /// <returns>10進数</returns>
    private int hextoint(Byte c)
    {
        // Subtracting '0' (48) maps '0'..'9' to 0..9, 'A'..'F' to 17..22 and 'a'..'f' to 49..54;
        // e.g. 'C' (67) gives 19 and so 12, and any other byte returns -1.
        switch (c - 48)
        {
            case 0: return 0;
            case 1: return 1;
            case 2: return 2;
            case 3: return 3;
            case 4: return 4;
            case 5: return 5;
            case 6: return 6;
            case 7: return 7;
            case 8: return 8;
            case 9: return 9;
            case 17: return 0x0000a;
            case 18: return 0x0000b;
            case 19: return 0x0000c;
            case 20: return 0x0000d;
            case 21: return 0x0000e;
            case 22: return 0x0000f;
            case 49: return 0x0000a;
            case 50: return 0x0000b;
            case 51: return 0x0000c;
            case 52: return 0x0000d;
            case 53: return 0x0000e;
            case 54: return 0x0000f;
            default: return -1;
        }
    }

    /// <summary>
    /// Typeごとの初期値を割りあてる
    /// minEr – maxEr – SmplZ – FSmplZ – SFCount -
    /// DX – DZ – IntervalZ – IntervalX – Span – ZeroShift –
    /// ZSize – FilterLow – FilterHigh – FilterWidth – ZERO
    /// </summary>
    /// <param name="type">システムType</param>
    /// <returns>システムTypeに対応した値</returns>
    private int SetType(int type)
    {
        double[] td;
        int[,] tdm;
        // Only a change of type reloads anything, so asking for the current Type returns it at
        // once without rereading tables; callers store the returned value into Type themselves.
        if (Type != type)
        {
            // Types 1 to 3 are the only ones known; any other value returns 0 and leaves every
            // constant as it was.
            switch (type)
            {
                case 1:	//95タイプ
                    minEr = 2;	//誘電率
                    maxEr = 20;	//誘電率
                    SmplZ = 143;	//レンジ
                    FSmplZ = 217;
                    SFCount = 1;	//先頭のデータサンプル数のオフセット
                    DX = 0.500;		//データ間隔
                    DZ = 0.041958;	//深さ方向のデータ間隔
                    IntervalX = 1;
                    IntervalZ = 0;
                    Span = 30;		//AGC
                    ZeroShift = 9;	//ZEROの調整
                    ZSize = 256;
                    FilterLow = 400;
                    FilterHigh = 2;
                    FilterWidth = 80;
                    ZERO = 2048;
                    break;
                case 2:	//95B
                    minEr = 2;	//誘電率
                    maxEr = 20;
                    SmplZ = 512;
                    FSmplZ = 769;
                    SFCount = 1;
                    DX = 0.500; //データ間隔
                    DZ = 1.5625E-2;//深さ方向のデータ間隔
                    IntervalX = 1;
                    IntervalZ = 3;
                    Span = 45;		//AGC
                    ZeroShift = 9;	//ゼロ調整
                    ZSize = 256;
                    FilterLow = 256;
                    FilterHigh = 10;
                    FilterWidth = 120;
                    ZERO = 2048;
                    break;
                case 3:	//70B
                    minEr = 2;
                    maxEr = 20;
                    SmplZ = 512;
                    FSmplZ = 769;
                    SFCount = 2;
                    DX = 0.25;
                    DZ = 1.5625E-2;
                    IntervalX = 3;
                    IntervalZ = 3;
                    Span = 58;	//AGC
                    ZeroShift = 17;//データ読み込み時のデータのゼロシフト量
                    ZSize = 256;
                    FilterLow = 32;
                    FilterHigh = 4;
                    FilterWidth = 100;
                    ZERO = 2048;
                    break;
                default:	//型未決定
                    return 0;
            }

            //STCテーブル
            td = this.SetStcTable(type);
            // The constants above are already replaced at this point; a failed STC load sets STC_A
            // to null and returns 0 before DepthTable is touched.
            STC_A = td;
            if (td == null)
            {
                return 0;
            }

            //深度テーブル
            tdm = this.SetDepthTable(type);
            // Returns the type only when both tables loaded, so a 0 result means the type is
            // unusable.
            DepthTable = tdm;
            return (tdm != null) ? type : 0;
        }
        return type;
    }

    /// <summary>
    /// STC補正テーブルの読み込み
    /// </summary>
    /// <param name="type">Ｔｙｐｅ</param>
    /// <returns>補正テーブル</returns>
    private double[] SetStcTable(int type)
    {
        String fileName;
        BinaryReader Br = null;
        double[] rt = null;
        // STC tables live in an STCTable folder next to the executable, one file per type holding
        // one double per raw depth sample: 143 for type 1 and 512 for types 2 and 3.
        fileName = System.Windows.Forms.Application.ExecutablePath;

        fileName = fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + "STCTable" + Path.DirectorySeparatorChar;
        int i, j;
        switch (type)
        {
            case 1:		//95A
                fileName = fileName + "95A.dat";
                j = 143;
                break;
            case 2:		//95B
                fileName = fileName + "95B.dat";
                j = 512;
                break;
            case 3:		//70B
                fileName = fileName + "105.dat";
                j = 512;
                break;
            default:
                return rt;
        }

        rt = new double[j];
        try
        {
            Br = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read));
            for (i = 0; i < j; i++)
            {
                rt[i] = Br.ReadDouble();
            }
        }

        catch (Exception e)
        {
            // A missing or short file shows a message and yields null, which makes SetType return
            // 0.
            MessageBox.Show(GetMessage("STCFileReadErr") + "\r\n" + e.Message, "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            rt = null;
        }
        finally
        {
            if (Br != null)
            {
                Br.Close();
                Br.Dispose();
            }
        }

        return rt;
    }

    /// <summary>
    /// 歪み補正ＤＢ
    /// </summary>
    /// <param name="type">システムＴｙｐｅ</param>
    /// <returns>深度テーブル</returns>
    private int[,] SetDepthTable(int type)
    {
        String fileName;
        int i1;
        int size = 512;
        int[,] rt = null;
        String[] files = null;
        BinaryReader Br;
        fileName = System.Windows.Forms.Application.ExecutablePath;
        // Each type has its own folder under DepthTable next to the executable, and every file in
        // it becomes one row.
        fileName = fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + "DepthTable" + Path.DirectorySeparatorChar;
        switch (type)
        {
            case 1:		//95A
                fileName = fileName + "95A" + Path.DirectorySeparatorChar;
                break;
            case 2:		//95B
                fileName = fileName + "95B" + Path.DirectorySeparatorChar;
                break;
            case 3:		//70B
                fileName = fileName + "105" + Path.DirectorySeparatorChar;
                break;
            default:
                return rt;
        }

        try
        {
            files = Directory.GetFiles(fileName);
        }
        catch (IOException e)
        {
            MessageBox.Show(GetMessage("DepthTableReadErr") + "\r\n" + e.Message, "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return rt;
        }
        // Rows follow file-name order while lookups take row r as Er = minEr + r / 10, so the
        // names must sort in Er order; each row is 512 Int16 values.
        Array.Sort(files);
        rt = new int[files.Length, size];
        for (int i = 0; i < files.Length; i++)
        {
            Br = null;
            try
            {
                Br = new BinaryReader(File.Open(files[i], FileMode.Open, FileAccess.Read));
                for (i1 = 0; i1 < size; i1++)
                {
                    rt[i, i1] = Convert.ToInt32(Br.ReadInt16());
                }
            }
            catch (IOException e)
            {
                // A short file raises EndOfStreamException, an IOException, so it too ends here
                // with a message and a null table.
                MessageBox.Show(GetMessage("DepthTableReadErr") + "\r\n" + e.Message, "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
                rt = null;
                return rt;
            }
            finally
            {
                if (Br != null)
                {
                    Br.Close();
                    Br.Dispose();
                }
            }
        }
        return rt;
    }

    /// <summary>
    /// メッセージテーブル（Jp.dat or En.dat）の読み込み
    /// </summary>
    /// <returns>0正常、-1読み込みエラー</returns>
    private int ReadMessageFile()
    {
        int i;

        String fileName;
        StreamReader sr = null;
        String sLine;
        int mLen = 50;
        int rt = 0;
        msgTable = new String[2, mLen];

        fileName = System.Windows.Forms.Application.ExecutablePath;
        fileName = fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar));

        // Only the ja-JP culture loads the Japanese table; every other culture gets the English
        // one.
        if (Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
        {
            fileName = fileName + Path.DirectorySeparatorChar + "Jp.dat";
        }
        else
        {
            fileName = fileName + Path.DirectorySeparatorChar + "En.dat";
        }

        try
        {
            sr = new StreamReader(fileName);
            // Exactly 50 lines are read; lines past the end of the file become "*,*", and each
            // line splits at its first comma into ID and text, so a text may contain further
            // commas.
            for (i = 0; i < mLen; i++)
            {
                if (sr.EndOfStream)
                {
                    sLine = "*,*";
                }
                else
                {
                    sLine = sr.ReadLine();
                }
                msgTable[0, i] = sLine.Substring(0, sLine.IndexOf(","));
                msgTable[1, i] = sLine.Substring(sLine.IndexOf(",") + 1);
            }
        }
        catch (IOException e)
        {
            MessageBox.Show("SystemFile Read Error" + "\r\n" + e.Message, "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
            rt = -1;
        }
        finally
        {
            if (sr != null) sr.Close();
        }
        return rt;
    }

    /// <summary>
    /// 複数の誘電率でマイグレーションを試し、最適な誘電率を推定する
    /// </summary>
    /// <param name="fftr">周波数データ（実数部）</param>
    /// <param name="ffti">周波数データ（虚数部）</param>
    /// <param name="input">評価用データ</param>
    /// <param name="MX">X方向間隔</param>
    /// <param name="MT">時間方向間隔</param>
    /// <returns>推定誘電率（失敗時0）</returns>
    private double ChkEr(double* fftr, double *ffti, int[] input, double MX, double MT)
    {
        double bestEr;
        double[] trialEr = new double[4];
        FData[] fd = new FData[4];
        int best;
        int firstBest;
        IAsyncResult[] rs = new IAsyncResult[4];

        // The coarse stage tries four Er values in parallel, 10, 9, 8 and 7 for type 2 and 11, 9,
        // 7 and 5 otherwise, each on its own FData helper.
        if (Type == 2)
        {
            trialEr[0] = 10;
            trialEr[1] = 9;
            trialEr[2] = 8;
            trialEr[3] = 7;
        }
        else
        {
            trialEr[0] = 11;
            trialEr[1] = 9;
            trialEr[2] = 7;
            trialEr[3] = 5;
        }
        for (int i = 0; i < 4; i++)
        {
            fd[i] = new FData(XSize, YSize, ZSize, ZeroShift / (IntervalZ + 1));
            rs[i] = fd[i].StartErChk(fftr, ffti, input, trialEr[i], MX, MT);
        }
        int cmp;
        // Polls every 100 ms and pumps window messages with Application.DoEvents until all four
        // trials report completion.
        while (true)
        {
            Thread.Sleep(100);
            cmp = 0;
            for (int i = 0; i < 4; i++)
            {
                if (rs[i].IsCompleted) cmp++;
            }
            if (cmp == 4) break;
            Application.DoEvents();
        }

        int result;
		firstBest = 0;
		best = 0;
        for (int i = 0; i < 4; i++)
        {
            result = fd[i].ErResult();
            // A zero score from any trial disposes all four helpers and returns 0.0, which Read2D
            // reports as a memory error.
            if (result == 0)
            {
                for (int k = 0; k < 4; k++)
                {
                    fd[k].Dispose();
                }
                return 0.0;
            }
            // Only a strictly higher score replaces the best, so ties keep the earlier trial.
            if (firstBest < result)
            {
                firstBest = result;
                best = i;
            }
        }
        bestEr = trialEr[best];
        // The fine stage tests ±1 and ±0.5 around the coarse winner; e.g. 9 gives 10, 9.5, 8.5 and
        // 8.
        trialEr[0] = bestEr + 1;
        trialEr[1] = bestEr + 0.5;
        trialEr[2] = bestEr - 0.5;
        trialEr[3] = bestEr - 1;
        for (int i = 0; i < 4; i++)
        {
            fd[i].Dispose();
            fd[i] = new FData(XSize, YSize, ZSize, ZeroShift / (IntervalZ + 1));
            rs[i] = fd[i].StartErChk(fftr, ffti, input, trialEr[i], MX, MT);
        }

        while (true)
        {
            Thread.Sleep(100);
            cmp = 0;
            for (int i = 0; i < 4; i++)
            {
                if (rs[i].IsCompleted) cmp++;
            }
            if (cmp == 4) break;
            Application.DoEvents();
        }

        int secondBest = 0;
		best = 0;
        for (int i = 0; i < 4; i++)
        {
            result = fd[i].ErResult();
            if (result == 0)
            {
                for (int k = 0; k < 4; k++)
                {
                    fd[k].Dispose();
                }
                return 0.0;
            }
            if (secondBest < result)
            {
                secondBest = result;
                best = i;
            }
        }

        // The fine winner is kept only if it beats the coarse best score; e.g. coarse 9 scoring
        // 500 and fine 9.5 scoring 520 return 9.5, while a fine best of 500 or less keeps 9.
        if (secondBest > firstBest)
        {
            bestEr = trialEr[best];
        }
        for (int i = 0; i < 4; i++)
        {
            fd[i].Dispose();
        }
        return bestEr;
    }

    /// <summary>
    /// 4種類の誘電率で2つずつマイグレーションを試し、最適な誘電率を選ぶ
    /// </summary>
    /// <param name="fftr">周波数データ（実数部）</param>
    /// <param name="ffti">周波数データ（虚数部）</param>
    /// <param name="input">評価用データ</param>
    /// <param name="MX">X方向間隔</param>
    /// <param name="MT">時間方向間隔</param>
    /// <returns>推定誘電率</returns>
    private double ChkEr2(double *fftr, double *ffti, int[] input, double MX, double MT)
    {
        int i;
        double[] trialEr = new double[4];
        // Runs the same four coarse values in two rounds on two helpers, first values 0 and 1 and
        // then 2 and 3 on the same objects; zero scores are not treated as failures here.
        FData[] fd = new FData[2];
        int[] results;
        IAsyncResult[] rs = new IAsyncResult[2];

        results = new int[4];

        if (Type == 2)
        {
            trialEr[0] = 10;
            trialEr[1] = 9;
            trialEr[2] = 8;
            trialEr[3] = 7;
        }
        else
        {
            trialEr[0] = 11;
            trialEr[1] = 9;
            trialEr[2] = 7;
            trialEr[3] = 5;
        }

        for (i = 0; i < 2; i++)
        {
            fd[i] = new FData(XSize, YSize, ZSize, ZeroShift / (IntervalZ + 1));
            rs[i] = fd[i].StartErChk(fftr, ffti, input, trialEr[i], MX, MT);
        }
        int cmp;
        while (true)
        {
            Thread.Sleep(100);
            cmp = 0;
            for (i = 0; i < 2; i++)
            {
                if (rs[i].IsCompleted) cmp++;
            }
            if (cmp == 2) break;

            Application.DoEvents();
        }
        results[0] = fd[0].ErResult();
        results[1] = fd[1].ErResult();
        for (i = 0; i < 2; i++)
        {
            rs[i] = fd[i].StartErChk(fftr, ffti, input, trialEr[i + 2], MX, MT);
        }

        while (true)
        {
            Thread.Sleep(100);
            cmp = 0;
            for (i = 0; i < 2; i++)
            {
                if (rs[i].IsCompleted) cmp++;
            }
            if (cmp == 2) break;

            Application.DoEvents();
        }
        results[2] = fd[0].ErResult();
        results[3] = fd[1].ErResult();


        int bestResult;
        int best = 0;
		bestResult = 0;
        // Picks the highest score; if all four are 0, best stays 0 and trialEr[0] is returned.
        for (i = 0; i < 4; i++)
        {
            if (bestResult < results[i])
            {
                bestResult = results[i];
                best = i;
            }
        }
        for (i = 0; i < 2; i++)
        {
            fd[i].Dispose();
        }
        return trialEr[best];
    }

    /// <summary>
    /// 中央部分を切り出し、小振幅のデータを除いた評価用データを作る
    /// </summary>
    /// <param name="input">入力データ</param>
    /// <param name="X">Ｘ軸</param>
    /// <param name="Y">Ｙ軸</param>
    /// <param name="Z">Ｚ軸</param>
    /// <returns>評価用データ</returns>
    private int[] ChkInputData(int[] input, int X, int Y, int Z)
    {
        int[] px, wk;

        int i;
        int j;
        int i1;
        int cnt = input.Length;
        wk = new Int32[cnt];
        px = new Int32[cnt];
        int start, end;
        int s2, startY;
        double st;
        int sizeY, endX, endY;
        int ht, n1, startX, f, pc;
        // Keeps the central 80 % in X and Y and depths from 10 % to 80 % of Z; everything else in
        // wk and px stays 0.
        int sizeX = Convert.ToInt32(X * 0.8);
        sizeY = Convert.ToInt32(Y * 0.8);
        st = Z;
        n1 = Convert.ToInt32(st * 0.1);
        end = Convert.ToInt32(st * 0.8);
        if (n1 < end)
        {
            startY = (Y - sizeY) / 2;
            endY = Y - startY;
            startX = (X - sizeX) / 2;
            endX = X - startX;
            for (f = n1; f < end; f++)
            {
                pc = f * Y;
                for (j = startY; j < endY; j++)
                {
                    for (i1 = startX; i1 < endX; i1++)
                    {
                        i = (pc + j) * X + i1;
                        wk[i] = input[i];
                        px[i] = input[i];
                    }
                }
            }
        }

        start = 0;
        end = 0;

        for (i = 0; i < wk.Length; i++)
        {
            s2 = wk[i];
            if (s2 > start) start = s2;
            if (s2 < end) end = s2;
        }

        // px is sorted to take thresholds from the value distribution: end is the value 40 % of
        // the way into the negatives counted from the most negative, and start the value about 40
        // % of the way in from the largest positive.
        quicksort(px, 0, px.Length - 1);

        i = 0;
        ht = px.Length;
        n1 = ht;
        if (i < n1)
        {
            while (px[i] < 0)
            {
                i++;
                if (i >= n1) break;

            }
        }
        end = px[(int)(i * 0.4)];

        s2 = 0;
        i1 = ht - 1;
        if (i1 >= 0)
        {
            while (px[i1] > 0)
            {
                s2 = s2 + 1;
                i1 = i1 - 1;
                if (i1 < 0) break;
            }
        }
        start = px[ht - (int)(s2 * 0.4)];
        // A message box shows start and end each time this method runs.
        MessageBox.Show(Convert.ToString(start) + "," + Convert.ToString(end), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Error);
        for (i = 0; i < wk.Length; i++)
        {
            // Values strictly between end and start become 0, so only the strongest positive and
            // negative values remain.
            if (wk[i] < start && wk[i] > end)
                wk[i] = 0;
        }

        return wk;
    }

    /// <summary>
    /// 中央部分を切り出し、最大・最小値の1割以内のデータを除いた評価用データを作る
    /// </summary>
    /// <param name="input">Inputした２次元データ</param>
    /// <param name="X">Ｘ軸</param>
    /// <param name="Y">Ｙ軸</param>
    /// <param name="Z">Ｚ軸</param>
    /// <returns>Input処理した2次元データ</returns>
    private int[] ChkInputData2(int[] input, int X, int Y, int Z)
    {
        int[] wk = new Int32[input.Length];

        int i;
        int j;
        int i1;
        int start, end;
        int s2, startY;
        double st;
        int sizeY, endX, endY;
        int n0, startX, f, pc;
        // Works like ChkInputData but keeps depths from 0 to 80 % of Z and sets the thresholds at
        // a tenth of the extreme values.
        int sizeX = Convert.ToInt32(X * 0.8);
        sizeY = Convert.ToInt32(Y * 0.8);
        st = Z;
        n0 = Convert.ToInt32(st * 0);
        end = Convert.ToInt32(st * 0.8);
        if (n0 < end)
        {
            // e.g. X 51 gives sizeX Convert.ToInt32(40.8) = 41, startX 5 and endX 46, so columns 5
            // to 45 are kept.
            startY = (Y - sizeY) / 2;
            endY = Y - startY;
            startX = (X - sizeX) / 2;
            endX = X - startX;
            for (f = n0; f < end; f++)
            {
                pc = f * Y;
                for (j = startY; j < endY; j++)
                {
                    for (i1 = startX; i1 < endX; i1++)
                    {
                        i = (pc + j) * X + i1;
                        wk[i] = input[i];
                    }
                }
            }
        }
        start = 0;
        end = 0;
        for (i = 0; i < wk.Length; i++)
        {
            s2 = wk[i];
            if (s2 > start) start = s2;
            if (s2 < end) end = s2;
        }
        // e.g. a maximum of 200 and a minimum of -150 give thresholds 20 and -15, so values from
        // -14 to 19 become 0.
        start = Convert.ToInt32(start * 0.1);
        end = Convert.ToInt32(end * 0.1);
        for(i = 0; i < wk.Length; i++)
        {
            s2 = wk[i];
            if (s2 < start && s2 > end)
                wk[i] = 0;
        }

        return wk;
    }

    /// <summary>
    /// 表層成分（深さごとの中央値）を推定して測線データから差し引く
    /// </summary>
    /// <param name="buf">測線データ</param>
    /// <param name="DataCount">測線数</param>
    /// <returns>補正後の測線データ</returns>
    private int[][] SurfaceProc(int[][] buf, int DataCount)
    {
        int j, j1, j2, i, h;
        int[] Avr;
        int mx, my;
        int len, z2, oz;
        int[] w1s;
        int[][] rt;
        int xc, yc;
        int[][] w2s;
        int k;
        int[] dt;
        int[] xm;
        int ym;
        int zmp;
        double ms;
        double xs;

        FData fd;

        Avr = new int[ZSize];

        // First subtracts from every line, in place in buf, the integer mean over all its traces
        // at each depth.
        for (j = 0; j < ZSize; j++)
        {
            h = 0;
            if (DataCount > 0)
            {
                for (j2 = 0; j2 < DataCount; j2++)
                {
                    len = buf[j2].Length / ZSize;
                    if (len > 0)
                    {
                        h = len + h;
                        for (j1 = 0; j1 < len; j1++)
                        {
                            Avr[j] = buf[j2][ZSize * j1 + j] + Avr[j];
                        }
                    }
                }
            }
            Avr[j] = Avr[j] / h;

            if (DataCount > 0)
            {
                for (j2 = 0; j2 < DataCount; j2++)
                {
                    z2 = buf[j2].Length / ZSize;
                    for (j1 = 0; j1 < z2; j1++)
                    {
                        buf[j2][ZSize * j1 + j] = buf[j2][ZSize * j1 + j] - Avr[j];
                    }
                }
            }
        }

        // j2 is the longest line in traces and j the grid width across lines, sized as in
        // Make3DData; e.g. 11 lines with pitch 5 give 51 for type 3.
        j2 = GetMaxLine(buf, DataCount);
        j = Convert.ToInt32(Pitch * (DataCount - 1) / ((IntervalX + 1) * DX)) + 1;

        w2s = new int[DataCount][];
        for (j1 = 0; j1 < DataCount; j1++)
        {
            w2s[j1] = new int[ZSize * j2];
            Int32[] s = buf[j1];
            len = s.Length;
            int size = ZSize * j2;
            int mlen = len < size ? len : size;
            Array.Copy(s, w2s[j1], mlen);
        }

        mx = ZSize;
        my = j2;
        w1s = new int[j * my * mx];

        DataHokan(w2s, w1s, DataCount, j, j2, ZSize, Pitch);

        zmp = ZSize * j * j2;
        dt = new int[zmp];
        xm = new Int32[zmp];

        // Sets XSize and YSize to this grid, and they keep these values after the method returns.
        this.XSize = j;
        this.YSize = j2;

        // With an all-zero second source mad is never 2 or 3, so the interpolated lines are just
        // copied into the volume layout.
        DataComposit(w1s, dt, xm);

        fd = new FData(j, j2, ZSize, ZeroShift / (IntervalZ + 1));

        fd.Filter(xm, FilterLow, FilterHigh, FilterWidth);				//ローパスフィルタ
        fd.AGC(xm, SmplZ / (IntervalZ + 1), Span, Type, ZERO);

        fftr = (double*)Module1.calloc((uint)fd.GetFDataSize(), 8);
        ffti = (double*)Module1.calloc((uint)fd.GetFDataSize(), 8);
        fd.MakeFData(xm, fftr, ffti);

        ms = (IntervalX + 1) * DX * 0.01;
        xs = (IntervalZ + 1) * DZ * 1E-09;

        // Er is estimated by ChkEr on the thresholded copy from ChkInputData, stored in Er, and
        // used for the migration that follows.
        dt = ChkInputData(xm, j, j2, ZSize);
        ms = ChkEr(fftr, ffti, dt, ms, xs);
        Er = ms;

        xm = new Int32[ZSize * j * j2];
        fd.Migration(fftr, ffti, xm, ms, (IntervalX + 1) * DX * 0.01, (IntervalZ + 1) * DZ * 1E-09);

        int[] newDat;
        int len2 = j * j2;
        newDat = new Int32[len2];

        // For each depth the migrated slice of j × j2 values is sorted and its middle value taken,
        // the upper middle when the count is even; e.g. 2601 values and 2600 values both use index
        // 1300.
        for (i = 0; i < ZSize; i++)
        {
            ym = 0;
            for (oz = 0; oz < j2; oz++)
            {
                for (k = 0; k < j; k++)
                {
                    newDat[k + ym] = xm[(j2 * i + oz) * j + k];
                }
                ym = j + ym;
            }
            quicksort(newDat, 0, len2 - 1);

            if ((len2 % 2) == 0)
            {
                Avr[i] = newDat[len2 / 2];
            }
            else
            {
                Avr[i] = newDat[(len2 - 1) / 2];
            }
        }

        // Returns new arrays holding the mean-removed lines minus the per-depth median; buf itself
        // keeps only the mean removal.
        rt = new Int32[DataCount][];
        for (oz = 0; oz < DataCount; oz++)
        {
            rt[oz] = new Int32[buf[oz].Length];

            mx = buf[oz].Length / ZSize;
            for (xc = 0; xc < mx; xc++)
            {
                for (yc = 0; yc < ZSize; yc++)
                {
                    j = yc + ZSize * xc;
                    rt[oz][j] = buf[oz][j] - Avr[yc];
                }
            }
        }

        // Frees the native buffers allocated above and clears both fields.
        Module1.free(fftr);
        Module1.free(ffti);
        fftr = null;
        ffti = null;
        fd.Dispose();

        return rt;
    }

    /// <summary>
    /// 配列のfirstからlastまでの要素を昇順にクイックソートする
    /// </summary>
    /// <param name="a">配列</param>
    /// <param name="first">配列の先頭</param>
    /// <param name="last">配列の最後</param>
    private void quicksort(Int32[] a, int first, int last)
    {
        // Hoare partition around the middle element: i moves right past smaller values, j left
        // past larger ones, out-of-place pairs swap, then each side recurses, sorting
        // a[first..last] ascending in place.
        int e = a[(first + last) / 2];
        int i = first;
        int j = last;
        int e2 = 0;
        while (true)
        {
            if (a[i] < e)
            {
                do
                {
                    i++;
                }
                while (a[i] < e);
            }

            if (e < a[j])
            {
                do
                {
                    j--;
                } while (e < a[j]);
            }

            if (i >= j) break;

            e2 = a[i];
            a[i] = a[j];
            a[j] = e2;
            i++;
            j--;
        }
        if (first < (i - 1)) quicksort(a, first, i - 1);
        if ((j + 1) < last) quicksort(a, j + 1, last);
    }

    /// <summary>
    /// テキスト形式の深度テーブルをバイナリ形式に変換する
    /// </summary>
    public void MakeDepthTable()
    {
        String[] se;
        int cdx, cdy, l;
        BinaryWriter Bw;
        OpenFileDialog OFD = new OpenFileDialog();
        // Converts text depth tables into the binary row format that SetDepthTable reads.
        OFD.DefaultExt = "";
        OFD.Filter = "";
        if (OFD.ShowDialog() != DialogResult.Cancel)
        {
            // Drops the last 21 characters of the chosen path and converts every file listed under
            // the prefix that remains.
            se = Directory.GetFiles(OFD.FileName.Substring(0, OFD.FileName.Length - 21));
            for (cdx = 0; cdx < se.Length; cdx++)
            {
                StreamReader sr = new StreamReader(se[cdx]);
                short[] rdk = new short[512];
                double ds;
                // Each file must have at least 512 lines of numbers; negatives become 0 and values
                // are rounded to Int16.
                for (cdy = 0; cdy < 512; cdy++)
                {
                    ds = Convert.ToDouble(sr.ReadLine());
                    if (ds < 0) ds = 0;
                    rdk[cdy] = Convert.ToInt16(ds);
                }
                sr.Close();
                // The output name joins the source path minus 21 characters with seven characters
                // starting 10 from its end and "dat", so a source ending in a three-letter
                // extension keeps its dot and gets a dat extension.
                Bw = new BinaryWriter(File.Open(se[cdx].Substring(0, se[cdx].Length - 21) + se[cdx].Substring(se[cdx].Length - 10, 7) + "dat", FileMode.Create));
                for (l = 0; l < 512; l++)
                {
                    Bw.Write(rdk[l]);
                }
                Bw.Close();
            }
        }
    }

    /// <summary>
    /// 95A用の深度テーブルを計算して書き出す
    /// </summary>
    public void MakeDepthTable95A()
    {
        int i, i1, i2, i3, i4;
        BinaryWriter Bw;
        // The first loop fills, for each of 181 Er values 2.0 + 0.1 i, a curve WEr over step index
        // i1 until an entry passes 6 or 1000 entries exist; entries beyond that stay 0.
        double[,] WEr = new double[181, 1000];
        double zo, tr, sr, sr2;
        int[,] WI = new int[181, 512];
        i = 0;
        while (true)
        {
            // zo is √Er, so i 60 uses √8 ≈ 2.83.
            zo = Math.Sqrt(i * 1E-1 + 2.0);
            i1 = 0;
            while (true)
            {
                sr = 4 / zo;
                tr = Convert.ToDouble(i1);
                sr2 = tr + 4;
                WEr[i, i1] = Math.Sqrt(sr2 * sr2 + 1190.25) * zo * (sr + tr) / (tr * 150 + 600);
                if (WEr[i, i1] > 6) break;
                i1++;
                if (i1 >= 1000) break;
            }
            i++;
            if (i >= 181) break;
        }
        i1 = 0;
        while (true)
        {
            i2 = 0;
            while (true)
            {
                // Sample i2 has time i2 × 6 × 1953.125E-6; the last, 511, gives about 5.99, below
                // the cut-off of 6, so the search ends at or before the entry that stopped the
                // first loop.
                zo = Convert.ToDouble(i2) * 6 * 1953.125E-6;
                i3 = 0;
                while (true)
                {
                    if (WEr[i1, i3] >= zo) break;
                    i3++;
                    if (i3 >= 1000) break;
                }
                // WI holds the first step index whose WEr reaches the sample time, which becomes
                // that sample's depth entry.
                WI[i1, i2] = i3;
                i2++;
                if (i2 >= 512) break;
            }
            // File names carry Er as whole part and tenth: i1 63 (Er 8.3) gives i4 = 83 / 10 = 8
            // and (2 - 8) × 10 + 63 = 3.
            i4 = (i1 + 20) / 10;
            Bw = new BinaryWriter(File.Open(string.Format("D:\\DepthTable95A\\Er{0:00}_{1:0}.dat", i4, (2 - i4) * 10 + i1), FileMode.Create));
            i3 = 0;
            while (true)
            {
                Bw.Write(Convert.ToInt16(WI[i1, i3]));
                i3++;
                if (i3 >= 512) break;
            }
            Bw.Close();
            i1++;
            if (i1 >= 181) break;
        }
    }

    /// <summary>
    /// データを1行1値でテキストファイルに書き出す
    /// </summary>
    /// <param name="s">ファイルの名前</param>
    /// <param name="tmp">書込み対象データの先頭の場所</param>
    /// <param name="len">書き込み対象データの数</param>
    public unsafe void WriteCSVFile(string s, double* tmp, int len)
    {
        int i;
        StreamWriter sw;

        sw = new StreamWriter(s);
        // Reads len values from the pointer with no bounds check, so len must not exceed the
        // memory behind tmp; e.g. fftr holds GetFDataSize() doubles.
        for (i = 0; i < len; i++)
        {
            sw.WriteLine(*(tmp + i));
        }
        sw.Close();
    }

    /// <summary>
    /// データを1行1値でテキストファイルに書き出す
    /// </summary>
    /// <param name="s">ファイルの名前</param>
    /// <param name="tmp">書込み対象データの先頭の場所</param>
    /// <param name="len">書き込み対象データの数</param>
    public unsafe void WriteCSVFile(string s, int* tmp, int len)
    {
        int i;
        StreamWriter sw;

        sw = new StreamWriter(s);
        for (i = 0; i < len; i++)
        {
            sw.WriteLine(*(tmp + i));
        }
        sw.Close();
    }

    /// <summary>
    /// データを1行1値でテキストファイルに書き出す
    /// </summary>
    /// <param name="s">ファイルの名前</param>
    /// <param name="tmp">書込み対象データ</param>
    public void WriteCSVFile(string s, int[] tmp)
    {
        int i;
        StreamWriter sw;

        sw = new StreamWriter(s);
        for (i = 0; i < tmp.Length; i++)
        {
            // Writes one value per line, in array order.
            sw.WriteLine(tmp[i].ToString());
        }
        sw.Close();
    }

    /// <summary>
    /// STCデータ（float）を読み込み、変換してdouble形式で保存する
    /// </summary>
    /// <param name="len">読み込むデータ数</param>
    public void DevelopReadSTC(int len)
    {
        int i;
        double[] ds, sd;
        SaveFileDialog Sfd2;
        OpenFileDialog OFD = new OpenFileDialog();
        // Reads len single-precision floats, reshapes them into an STC table of doubles and saves
        // it wherever the user chooses, in the format SetStcTable reads.
        sd = new double[len];
        OFD.DefaultExt = "";
        OFD.Filter = "";
        if (OFD.ShowDialog() != DialogResult.Cancel)
        {
            BinaryReader br = new BinaryReader(File.Open(OFD.FileName, FileMode.Open, FileAccess.Read));
            for (i = 0; i < len; i++)
            {
                sd[i] = br.ReadSingle();
            }
            br.Close();
            // 1024 values are halved by keeping every second one, giving 512.
            if (len == 1024)
            {
                ds = new double[512];
                for (i = 0; i < ds.Length; i++) ds[i] = sd[i * 2];
            }
            else if (len == 512)
            {
                ds = new double[512];
                for (i = 0; i < ds.Length; i++) ds[i] = sd[i];
                // Leading values above 1.0 are replaced by a ramp from 0.5 towards 1; e.g. 4 such
                // values become 0.5, 0.625, 0.75 and 0.875.
                int px = 0;
                while (px < ds.Length && ds[px] > 1.0)
                {
                    px++;
                }
                double dp = 0.5 / px;
                for (i = 0; i < px; i++)
                {
                    ds[i] = i * dp + 0.5;
                }
            }
            else
            {
                // Any other len is read as a 143-entry table scaled by 0.1, so len must be at
                // least 143.
                ds = new double[143];
                for (i = 0; i < ds.Length; i++) ds[i] = sd[i] * 0.1;
                int pX = 0;
                while (pX < ds.Length && ds[pX] > 1.0)
                {
                    pX++;
                }
                double myPx = 0.5 / pX;
                for (i = 0; i < pX; i++)
                {
                    ds[i] = i * myPx + 0.5;
                }
            }
            Sfd2 = new SaveFileDialog();
            if (Sfd2.ShowDialog() != DialogResult.Cancel)
            {
                BinaryWriter bw;
                bw = new BinaryWriter(File.Open(Sfd2.FileName, FileMode.Create));
                for (i = 0; i < ds.Length; i++)
                {
                    bw.Write(ds[i]);
                }
                bw.Close();
            }
        }
    }

    /// <summary>
    /// STCデータ（double）を指定数だけ読み込む
    /// </summary>
    /// <param name="len">読み込むデータ数</param>
    public void DevelopReadSTC2(int len)
    {
        int i;
        double[] ds;
        OpenFileDialog OFD = new OpenFileDialog();

        BinaryReader br;

        // Reads exactly len doubles; a shorter file ends in EndOfStreamException from ReadDouble.
        ds = new double[len];

        OFD.DefaultExt = "";
        OFD.Filter = "";
        if (OFD.ShowDialog() != DialogResult.Cancel)
        {
            br = new BinaryReader(File.Open(OFD.FileName, FileMode.Open, FileAccess.Read));
            for (i = 0; i < len; i++)
            {
                ds[i] = br.ReadDouble();
            }//引数に応じて、該当の長さ分だけ　リードしていく
            br.Close();
        }
    }

}
