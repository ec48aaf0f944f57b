/*
 * Band-limits a 3-D integer volume along z: x and y are zero-padded to powers of two, a 3-D FFT is
 * taken, a Hann-tapered band window is applied to the z frequencies, and the result is transformed
 * back. The class also offers AGC gain levelling, a mean-absolute noise level and an error measure
 * meant to run asynchronously. Filter drives MakeFData, ncut_hanning, ifft3d and ReFormat over
 * four calloc'd native double buffers and frees them on every return path. The padded volume is
 * laid out y-major, then z, then x, while the caller's int arrays are z-major, then y, then x.
 * ErChk reads the FFTR, FFTI and INPUT fields; result stores its answer and frees those buffers,
 * and ErResult returns it afterwards.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

partial class FData : IDisposable
{
    /// <summary>
    /// Dimensions of the caller's int volumes, indexed z*YSize*XSize + y*XSize + x.
    /// </summary>
    private int XSize;
    private int YSize;
    private int ZSize;
    /// <summary>
    /// Padded x and y lengths from calc_2; FZSize just copies ZSize with no padding.
    /// </summary>
    private int FXSize;
    private int FYSize;
    private int FZSize;
    /// <summary>
    /// Count of leading z planes skipped when building the spectrum; ReFormat writes filtered
    /// planes back at their original depth and leaves the first zShift planes of the output
    /// untouched.
    /// </summary>
    private int zShift;
    /// <summary>
    /// Return value of ErChk, stored by the result callback and read through ErResult.
    /// </summary>
    private int ErChkResult;
    /// <summary>
    /// Native spectrum read by ErChk and released with free in result and ReleaseBuffers; the
    /// constructor sets it to null, which free accepts as a no-op.
    /// </summary>
    private unsafe double* FFTR;
    private unsafe double* FFTI;
    /// <summary>
    /// Reference samples that ErChk compares against; dropped once the asynchronous check
    /// completes.
    /// </summary>
    private int[] INPUT;

    /// <summary>
    /// C runtime calloc returns zero-filled memory, and MakeFData relies on that zero fill for
    /// padding it never writes.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "calloc", CallingConvention = CallingConvention.Cdecl)]
    private static extern unsafe void* native_calloc(UIntPtr count, UIntPtr size);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern unsafe void free(void* memblock);

    /// <summary>
    /// Callers pass 8 as the element size, the size of a double.
    /// </summary>
    private static unsafe void* calloc(uint count, uint size)
    {
        return native_calloc((UIntPtr)count, (UIntPtr)size);
    }

    /// <summary>
    /// No memory is allocated here; e.g. x=100, y=60 gives FXSize 128 and FYSize 64.
    /// </summary>
    public unsafe FData(int x, int y, int z, int shift)
    {
        XSize = x;
        YSize = y;
        ZSize = z;
        FXSize = calc_2(x);
        FYSize = calc_2(YSize);
        FZSize = ZSize;
        zShift = shift;
        INPUT = null;
        FFTR = null;
        FFTI = null;
    }
    /// <summary>
    /// Element count of the padded volume, e.g. 128*64*ZSize doubles per buffer.
    /// </summary>
    public int GetFDataSize()
    {
        return FZSize * FYSize * FXSize;
    }
    /// <summary>
    /// Returns 0 after overwriting data in place for planes z &gt;= zShift, or -1 on allocation or
    /// MakeFData failure. fl, fh and fw divide FZSize to give the low cut, high cut and taper width
    /// in z-frequency bins, e.g. FZSize 512 with fl 64 gives low bin 8; a zero divisor throws
    /// DivideByZeroException.
    /// </summary>
    public int Filter(int[] data, int fl, int fh, int fw)
    {
        unsafe
        {
            double* fftr = (double*)calloc((uint)(FZSize * FYSize * FXSize), 8);
            double* ffti = (double*)calloc((uint)(FZSize * FYSize * FXSize), 8);
            if (fftr != null && ffti != null)
            {
                double* tempr;
                double* tempi;
                tempr = (double*)calloc((uint)(FZSize * FYSize * FXSize), 8);
                tempi = (double*)calloc((uint)(FZSize * FYSize * FXSize), 8);
                if (tempr != null && tempi != null)
                {
                    // DoEvents pumps the Windows message queue between stages so the UI keeps
                    // responding; other event handlers can run at each of these points.
                    Application.DoEvents();
                    //FFTデータの作成
                    if (MakeFData(data, fftr, ffti) < 0)
                    {
                        free(fftr);
                        free(ffti);
                        free(tempr);
                        free(tempi);
                        return -1;
                    }
                    // ncut_hanning next filters the spectrum in place, then ifft3d leaves the
                    // result in tempr/tempi and overwrites fftr/ffti as scratch.
                    Application.DoEvents();
                    //ノッチ・ローパスフィルターの適用
                    ncut_hanning(fftr, ffti, FXSize, FZSize, FYSize, FZSize / fl, FZSize / fh, FZSize / fw);
                    Application.DoEvents();
                    //逆FFT
                    ifft3d(fftr, ffti, tempr, tempi, FXSize, FZSize, FYSize);
                    // ReFormat uses only the real part in tempr; the imaginary part of the inverse
                    // transform is dropped.
                    Application.DoEvents();
                    //データの成形
                    ReFormat(data, tempr);
                    //リソースの解放
                    free(fftr);
                    free(ffti);
                    free(tempr);
                    free(tempi);
                    return 0;
                }
                else
                {
                    // Both fftr and ffti are non-null on this path, so only the temp buffers need
                    // checks.
                    free(fftr);
                    free(ffti);
                    if (tempr != null) free(tempr);
                    if (tempi != null) free(tempi);
                    return -1;

                }
            }
            else
            {
                if (fftr != null) free(fftr);
                if (ffti != null) free(ffti);
                return -1;
            }
        }
    }
    //FFTデータの作成
    unsafe public int MakeFData(int[] input, double* fftr, double* ffti)
    {
        unsafe
        {
            // Builds the padded complex volume, replicates edges into the padding, then writes its
            // spectrum to fftr/ffti; ir/ii are scratch and are freed before returning.
            int fftsize = FXSize * FYSize * FZSize;
            int x_offset;
            int y_offset;
            double* ir, ii;
            ir = (double*)calloc((uint)fftsize, 8);
            ii = (double*)calloc((uint)fftsize, 8);
            if (ir != null && ii != null)
            {
                int f;
                int x, y, z;
                int in_at, out_at;

                //切り出し＆実数
                f = FXSize * FZSize;
                // Centres the data in the padded axis, e.g. FXSize 128 and XSize 100 leave 14
                // padding columns on each side.
                x_offset = (FXSize - XSize) / 2;
                y_offset = (FYSize - YSize) / 2;
                // Input plane z lands at z - zShift, moving the volume up by zShift planes; the
                // last zShift padded planes stay zero from calloc.
                for (z = zShift; z < ZSize; z++)
                {
                    for (y = 0; y < YSize; y++)
                    {
                        out_at = (y_offset + y) * f + (z - zShift) * FXSize + x_offset;
                        in_at = z * YSize * XSize + y * XSize;
                        for (x = 0; x < XSize; x++)
                        {
                            ir[out_at + x] = input[in_at + x];
                            ii[out_at + x] = 0;
                        }
                    }
                }
                //拡張
                //y方向
                for (x = x_offset; x < x_offset + XSize; x++)
                {
                    // Y padding for each valid column and every z: rows before y_offset copy the
                    // first valid row and rows after the data copy the last, so the padding holds
                    // the edge value instead of zero.
                    for (z = 0; z < FZSize; z++)
                    {
                        //正側にのばす
                        for (y = 0; y < y_offset; y++)
                        {
                            ir[y * f + z * FXSize + x] = ir[y_offset * f + z * FXSize + x];
                            ii[y * f + z * FXSize + x] = 0;
                        }
                        //負側にのばす
                        for (y = y_offset + YSize; y < FYSize; y++)
                        {
                            ir[y * f + z * FXSize + x] = ir[(y_offset + YSize - 1) * f + z * FXSize + x];
                            ii[y * f + z * FXSize + x] = 0;
                        }
                    }
                }
                //x方向にのばす
                for (y = 0; y < FYSize; y++)
                {
                    // X padding runs after y padding and over all FYSize rows, so corner regions
                    // copy values already placed in the padded rows.
                    int n = f * y;
                    for (z = 0; z < FZSize; z++)
                    {
                        int row = n + z * FXSize;
                        for (x = 0; x < x_offset; x++)
                        {
                            ir[row + x] = ir[row + x_offset];
                            ii[row + x] = 0;
                        }
                        for (x = x_offset + XSize; x < FXSize; x++)
                        {
                            ir[row + x] = ir[row + x_offset + XSize - 1];
                            ii[row + x] = 0;
                        }
                    }
                }

                // Sizes are passed innermost, middle, outermost for the y-z-x layout; ir/ii are
                // overwritten as scratch.
                fft3d(ir, ii, fftr, ffti, FXSize, FZSize, FYSize);
                free(ir);
                free(ii);
                return 0;
            }
            else
            {
                if (ir != null) free(ir);
                if (ii != null) free(ii);
                return -1;
            }
        }
    }

    /// <summary>
    /// Returns the integer mean of |data| over samples whose deviation from INPUT exceeds 90% of
    /// the largest deviation for their sign, or 0 when Er is 0 or no sample exceeds it. Zero-valued
    /// INPUT samples are ignored.
    /// </summary>
    public unsafe int ErChk(double Er, double MX, double MT)
    {
        int result;
        int max_error, min_error, error_number;
        int[] data;
        int diff;

        if (Er == 0) return 0;
        int[] idata = INPUT;
        int mig_size = ZSize * YSize * XSize;
        data = new int[mig_size];
        // Migration gets the stored spectrum and the three parameters and fills data, which is
        // then compared element by element with INPUT in the same z-y-x layout.
        Migration(FFTR, FFTI, data, Er, MX, MT);
        max_error = 0;
        min_error = 0;
        for (int i = 0; i < mig_size; i++)
        {
            if (idata[i] > 0)
            {
                diff = Math.Abs(data[i] - idata[i]);
                if (diff > max_error) max_error = diff;
            }
            else if (idata[i] < 0)
            {
                diff = Math.Abs(data[i] - idata[i]);
                if (diff > min_error)
                    min_error = diff;
            }
        }
        // Worked case: positive-sample deviations 10 and 5 give max_error 9, so only the sample
        // that deviates by 10 is counted below.
        max_error = (int)(max_error * 0.9);
        min_error = (int)(min_error * 0.9);
        error_number = 0;
        result = 0;
        for (int i = 0; i < mig_size; i++)
        {
            int input_data = idata[i];
            if (input_data > 0)
            {
                if (Math.Abs(data[i] - input_data) > max_error)
                {
                    result += Math.Abs(data[i]);
                    error_number++;
                }
            }
            else if (input_data < 0)
            {
                if (Math.Abs(data[i] - input_data) > min_error)
                {
                    result += Math.Abs(data[i]);
                    error_number++;
                }
            }
        }
        // Integer division truncates, e.g. a total of 25 over 2 samples returns 12.
        if (error_number != 0) return result / error_number;
        return 0;
    }

    /// <summary>
    /// Levels each z plane toward a common power using a moving dB average, applies a Type-specific
    /// gain, then rescales everything to RMS 32. XSize and YSize come from the fields, and zsize is
    /// the caller's plane count.
    /// </summary>
    public void AGC(int[] data, int zsize, int span, int Type, int Zero)
    {
        //parameters
        double[] power = new double[zsize];
        double[] agc_area;
        int ix, iy, iz, ip;
        ix = XSize;
        iy = YSize;
        iz = zsize;
        ip = ix * iy;
        int i, z;
        double sum, db;

        //各ZsectionのPower計算
        for (z = 0; z < zsize; z++)
        {
            int end = ip * z;
            int index;
            sum = 0;
            int datasum = 0;
            for (int j = 0; j < iy; j++)
            {
                index = ix * j + end;
                for (i = 0; i < ix; i++)
                {
                    if (Math.Abs(data[index]) > 0)
                    {
                        sum = Math.Pow(data[index], 2) + sum;
                        datasum++;
                    }
                    index++;
                }
            }
            // Level is 10*log10 of the mean square of non-zero samples, e.g. samples 10 and -10
            // give 20 dB; an all-zero plane gets -100.
            if (datasum > 0)
            {
                db = Math.Log10((sum / datasum)) * 10.0;
                power[z] = db;
            }
            else
            {
                power[z] = -100.0;
            }
        }
        //移動平均を計算する
        sum = 0;
        // Seeds the window with power[0..span-1]; span must not exceed zsize or this loop reads
        // past power.
        int p = 0;
        for (p = 0; p < span; p++)
        {
            sum = power[p] + sum;
        }
        agc_area = new double[zsize];
        int n = 0;
        int rest;
        // Keeps the window at [n-span, n+span] clipped to the array, with p counting its entries;
        // e.g. span 2 gives power[0..2] with p=3 at n=0 and power[1..5] with p=5 at n=3.
        for (n = 0; n < zsize; n++)
        {
            if (span + n < zsize)
            {
                sum = power[span + n] + sum;
                p++;
            }
            rest = n - span;
            if (rest > 0)
            {
                sum = sum - power[rest - 1];
                p--;
            }
            agc_area[n] = sum / p;
        }
        //入出力の設定
        switch (Type)
        {
            // Gain 10^(-(level-30)/20) brings the windowed level to 30 dB, e.g. 10 dB gives gain
            // 10 and 50 dB gives 0.1; results are clipped to [-Zero, Zero-1].
            case 1:   //SEG-Y実数
                for (z = 0; z < zsize; z++)
                {
                    //agcゲインを計算
                    double at_agc = Math.Pow(10, (agc_area[z] - 30) * (-1 * 0.05));
                    for (i = 0; i < iy * ix; i++)
                    {
                        data[z * ip + i] = Convert.ToInt32(data[z * ip + i] * at_agc);
                        if (data[z * ip + i] > Zero - 1)
                            data[z * ip + i] = Zero - 1;
                        else if (data[z * ip + i] < -Zero)
                            data[z * ip + i] = -Zero;
                    }
                }
                break;
            // Applies each plane's gain while tracking the largest one, then scales every sample
            // by (Zero-1)/max; e.g. gains 2 and 5 with Zero 128 give a factor of 25.4.
            case 2:   //DWT8bit
                double max = 0;
                for (z = 0; z < zsize; z++)
                {
                    double group_c = Math.Pow(10, (agc_area[z] - 30) * (-1 * 0.05));
                    if (max < group_c) max = group_c;
                    for (int j = 0; j < iy; j++)
                    {
                        int pip = ix * j + z * ip;
                        for (i = 0; i < ix; i++)
                        {
                            data[pip + i] = Convert.ToInt32(data[pip + i] * group_c);
                        }
                    }
                }
                for (z = zsize - 1; z >= 0; z--)
                {
                    double work = 1 / max;
                    double work2 = Zero - 1;
                    for (int j = 0; j < iy; j++)
                    {
                        int pip = ix * j + z * ip;
                        for (i = 0; i < ix; i++)
                        {
                            data[pip + i] = Convert.ToInt32(data[pip + i] * work * work2);
                        }
                    }
                }
                break;
            // Same gain as Type 1 but capped at 10 with no clipping; any other Type applies no
            // gain.
            case 3:  //DWT16bit
                for (z = 0; z < zsize; z++)
                {
                    double group_c = Math.Pow(10, (agc_area[z] - 30) * (-1 * 0.05));
                    if (group_c > 10)
                    {
                        group_c = 10;
                    }
                    for (int j = 0; j < iy; j++)
                    {
                        int pip = ix * j + z * ip;
                        for (i = 0; i < ix; i++)
                        {
                            data[pip + i] = Convert.ToInt32(data[pip + i] * group_c);
                        }
                    }
                }
                break;
        }
        //再正規化

        double temp, rms_val;
        // Squares are summed as doubles, so large ints cannot overflow the total.
        temp = 0;
        for (i = 0; i < iy * ix * zsize; i++)
        {
            temp = Math.Pow(data[i], 2) + temp;
        }
        if (temp == 0) return;  //全て0のときは正規化しない
        // Factor that makes the RMS 32, e.g. a current RMS of 8 multiplies every sample by 4.
        rms_val = 32.0 / Math.Sqrt(temp / (iy * ix * zsize));
        for (i = 0; i < iy * ix * zsize; i++)
        {
            data[i] = Convert.ToInt32(data[i] * rms_val);
        }

    }
    /// <summary>
    /// Mean absolute value with a long sum, e.g. [3,-5,0,4] gives 12/4 = 3; an empty array divides
    /// by zero and throws.
    /// </summary>
    public int GetNoizeLevel(int[] data)
    {
        long sum = 0;
        for (int i = 0; i < data.Length; i++)
        {
            sum += Math.Abs(data[i]);
        }
        return (int)(sum / data.Length);
    }
    /// <summary>
    /// Callback for a Method delegate begun on ErChk; ar.AsyncState must be that delegate for the
    /// cast and EndInvoke. The buffers are freed only after EndInvoke returns the stored result.
    /// </summary>
    public unsafe void result(IAsyncResult ar)
    {
        Method d = (Method)ar.AsyncState;
        ErChkResult = d.EndInvoke(ar);
        free(FFTR);
        FFTR = null;
        free(FFTI);
        FFTI = null;
        INPUT = null;
    }
    public int ErResult()
    {
        return ErChkResult;
    }

    /// <summary>
    /// Each step has its own try so one failure does not stop the rest; nulling after free turns a
    /// second call into free(null), a no-op.
    /// </summary>
    private unsafe void ReleaseBuffers()
    {
        try { free(FFTR); FFTR = null; }
        catch (Exception e) { Console.WriteLine(e.Message); }
        try { free(FFTI); FFTI = null; }
        catch (Exception e) { Console.WriteLine(e.Message); }
        try { INPUT = null; }
        catch (Exception e) { Console.WriteLine(e.Message); }
    }
    /// <summary>
    /// Three 1-D passes, each over contiguous rows, with trans rotating the axes between them. The
    /// third trans restores the original layout, so the spectrum ends in or/oi and ir/ii hold
    /// intermediate data.
    /// </summary>
    unsafe private void fft3d(double* ir, double* ii, double* or, double* oi, int fxsize, int fysize, int fzsize)
    {
        int i, j, at;

        //x FFT
        for (j = 0; j < fzsize; j++)
        {
            for (i = 0; i < fysize; i++)
            {
                at = j * fxsize * fysize + i * fxsize;
                fft(ir + at, ii + at, fxsize);
            }
        }

        // After this rotation the middle-size axis is innermost, ready for the second pass.
        trans(ir, ii, or, oi, fxsize, fysize, fzsize);

        //y FFT
        for (j = 0; j < fysize; j++)
        {
            for (i = 0; i < fxsize; i++)
            {
                at = j * fxsize * fzsize + i * fzsize;
                fft(or + at, oi + at, fzsize);
            }
        }

        trans(or, oi, ir, ii, fzsize, fxsize, fysize);

        //z FFT
        for (j = 0; j < fxsize; j++)
        {
            for (i = 0; i < fzsize; i++)
            {
                at = j * fysize * fzsize + i * fysize;
                fft(ir + at, ii + at, fysize);
            }
        }
        // Final rotation back to outermost, middle, innermost order, written into or/oi.
        trans(ir, ii, or, oi, fysize, fzsize, fxsize);
    }

    //3次元 高速逆FFT
    unsafe private void ifft3d(double* ir, double* ii, double* or, double* oi, int fxsize, int fysize, int fzsize)
    {
        // Mirrors fft3d pass for pass with ifft, so the 1/n scaling of each axis makes the round
        // trip return the input.
        int i, j, at;

        //x iFFT
        for (j = 0; j < fzsize; j++)
        {
            for (i = 0; i < fysize; i++)
            {
                at = j * fxsize * fysize + i * fxsize;
                ifft(ir + at, ii + at, fxsize);
            }
        }
        trans(ir, ii, or, oi, fxsize, fysize, fzsize);

        //y iFFT
        for (j = 0; j < fysize; j++)
        {
            for (i = 0; i < fxsize; i++)
            {
                at = j * fxsize * fzsize + i * fzsize;
                ifft(or + at, oi + at, fzsize);
            }
        }
        trans(or, oi, ir, ii, fzsize, fxsize, fysize);

        //z iFFT
        for (j = 0; j < fxsize; j++)
        {
            for (i = 0; i < fzsize; i++)
            {
                at = j * fysize * fzsize + i * fysize;
                ifft(ir + at, ii + at, fysize);
            }
        }
        trans(ir, ii, or, oi, fysize, fzsize, fxsize);
    }

    /// <summary>
    /// Moves element (z,y,x) of an s3×s2×s1 block to (y,x,z) with z fastest, making the old outer
    /// axis contiguous. In and out must be distinct, e.g. s1=2, s2=2, s3=3 sends index 5 to 4.
    /// </summary>
    unsafe private void trans(double* in_r, double* in_i, double* out_r, double* out_i, int s1, int s2, int s3)
    {
        int x, y, z;
        int at_in, at_out;

        for (z = 0; z < s3; z++)
        {
            for (y = 0; y < s2; y++)
            {
                for (x = 0; x < s1; x++)
                {
                    at_in = (z * s2 + y) * s1 + x;
                    at_out = (y * s1 + x) * s3 + z;
                    out_r[at_out] = in_r[at_in];
                    out_i[at_out] = in_i[at_in];
                }
            }
        }
    }
    //1次元高速FFT
    unsafe private void fft(double* xr, double* xi, int n)
    {
        int w, h;
        double wr, wi, tw, c, s, tr, ti, theta;
        int nt = n >> 1;
        int k = 0, ik, i, m;
        int ct;

        // k tracks the bit-reversed value of ik: the do-loop clears leading set bits like a
        // reversed carry. Swapping only when k > ik exchanges each pair once, e.g. n=8 swaps 1↔4
        // and 3↔6.
        for (k = 0, ik = 0; ik < n - 1; ik++)
        {
            if (k > ik)
            {
                tw = xr[k];
                xr[k] = xr[ik];
                xr[ik] = tw;
                tw = xi[k];
                xi[k] = xi[ik];
                xi[ik] = tw;
            }
            ct = nt;
            if (k >= nt)
            {
                do
                {
                    k = k - ct;
                    ct = ct / 2;
                } while (k >= ct);
            }
            k = ct + k;
        }

        // Radix-2 butterflies with twiddle angle -π·w/h give the unscaled forward DFT with a
        // negative exponent; correct output needs n to be a power of two.
        for (m = 2; m <= n; m *= 2)
        {
            h = m >> 1;
            c = 1;
            s = 0;
            theta = 3.14159265358979 / h;
            wr = Math.Cos(theta);
            wi = Math.Sin(theta) * -1;
            for (w = 0; w < h; w++)
            {
                for (i = w; i < n; i += m)
                {
                    tr = xr[i + h] * c - xi[i + h] * s;
                    ti = xr[i + h] * s + xi[i + h] * c;
                    xr[i + h] = xr[i] - tr;
                    xi[i + h] = xi[i] - ti;
                    xr[i] = xr[i] + tr;
                    xi[i] = xi[i] + ti;
                }
                // Multiplies (c + i·s) by (wr + i·wi) to step the twiddle by -θ without calling
                // Cos or Sin per index.
                tw = wr * s + wi * c;
                c = wr * c - wi * s;
                s = tw;
            }
        }
    }

    //1次元高速逆FFT
    unsafe private void ifft(double* xr, double* xi, int n)
    {
        // Computes conj(fft(conj(x)))/n; scaling the imaginary part by -1/n conjugates and scales
        // in one step. E.g. n=4: all ones becomes [1,0,0,0].
        int i;

        for (i = 0; i < n; i++)
        {
            xi[i] = -xi[i];
        }
        fft(xr, xi, n);
        for (i = 0; i < n; i++)
        {
            xr[i] = xr[i] * (1.0 / n);
            xi[i] = xi[i] * (1.0 / -n);
        }
    }

    /// <summary>
    /// Multiplies each z-frequency bin and its mirror by a gain: 0 below low and above high, a Hann
    /// rise over width bins from low, a Hann fall over width bins ending at high, 1 between. x and
    /// y frequencies are untouched.
    /// </summary>
    unsafe private void ncut_hanning(double* ar, double* ai, int fxsize, int fzsize, int fysize, int low, int high, int width)
    {
        int x, y, z;
        int at_y, at_z, at_n;
        double n;

        double taperStep = 0;
        int hz = fzsize >> 1;
        int lowTaperEnd, highTaperStart;
        lowTaperEnd = low + width;
        highTaperStart = high - width;

        taperStep = 3.14159265358979 / width;

        at_z = fxsize * fzsize;
        for (y = 0; y < fysize; y++)
        {
            for (z = 0; z <= hz; z++)
            {
                // E.g. low 8, high 128, width 4: taperStep is π/4, z=8 gives 0, z=10 gives 0.5,
                // and z=12 gives 1.
                if (z < low)
                {
                    n = 0;
                }
                else if (z < lowTaperEnd)
                {
                    n = 0.5 - (Math.Cos((z - low) * taperStep) * 0.5);
                }
                else if (z > high)
                {
                    n = 0;
                }
                else if (z > highTaperStart)
                {
                    n = 0.5 - (Math.Cos((high - z) * taperStep) * 0.5);
                }
                else
                {
                    n = 1;
                }
                at_y = at_z * y + z * fxsize;
                // The mirror of bin z is (fzsize - z) % fzsize; bin 0, and bin fzsize/2 for even
                // fzsize, are their own mirrors and get multiplied twice, i.e. by n squared.
                at_n = at_z * y + ((fzsize - z) % fzsize) * fxsize;
                for (x = 0; x < fxsize; x++)
                {
                    ar[at_y + x] = ar[at_y + x] * n;
                    ai[at_y + x] = ai[at_y + x] * n;
                    ar[at_n + x] = ar[at_n + x] * n;
                    ai[at_n + x] = ai[at_n + x] * n;
                }
            }
        }
    }
    unsafe private void linear(double* ir, double* ii, int fxsize, int fysize, int z0x, double w, int yh, double* lir, double* lii)
    {
        int w1 = (int)Math.Floor(w);
        double w2 = w - w1;

        if ((w1 < yh - 1) && (w1 >= -yh))
        {
            int a, b;

            if (w1 < 0)
                a = w1 + fysize;
            else
                a = w1;

            if ((w1 + 1) < 0)
                b = fysize + (w1 + 1);
            else
                b = w1 + 1;

            int td1 = a * fxsize + z0x;
            int td2 = b * fxsize + z0x;

            double iw2;

            iw2 = 1 - w2;

            *lir = ir[td1] * iw2 + ir[td2] * w2;
            *lii = ii[td1] * iw2 + ii[td2] * w2;
        }
        else
        {
            *lir = 0;
            *lii = 0;
        }
    }

    //2のべき乗を返す
    private int calc_2(int data)
    {
        // Returns the smallest power of two strictly above data, e.g. 100 gives 128, 128 gives
        // 256, and 0 or 1 gives 2.
        int i = 0;
        do
        {
            i++;
        } while (data >= Math.Pow(2, i));
        return Convert.ToInt32(Math.Pow(2, i));
    }

    /// <summary>
    /// Reverses MakeFData's placement: reads the centred x/y window of the real result and writes
    /// padded plane z to data plane zShift+z.
    /// </summary>
    unsafe private void ReFormat(int[] data, double* input)
    {
        int ix, iy, iz;
        int x, y, z;
        int fsize;
        int x_offset, y_offset;
        int out_at, in_at;

        iz = ZSize - zShift;
        fsize = FZSize * FXSize;
        iy = YSize;
        ix = XSize;
        x_offset = (FXSize - ix) / 2;
        y_offset = (FYSize - iy) / 2;

        for (z = 0; z < iz; z++)
        {
            for (y = 0; y < iy; y++)
            {
                out_at = (zShift + z) * ix * iy + ix * y;
                in_at = (y_offset + y) * fsize + FXSize * z + x_offset;
                for (x = 0; x < ix; x++)
                {
                    // Convert.ToInt32 rounds half to even (2.5 becomes 2) and throws
                    // OverflowException outside the int range.
                    data[out_at + x] = Convert.ToInt32(input[in_at + x]);
                }
            }
        }
    }


    /// <summary>
    /// Signature matches ErChk, so BeginInvoke on such a delegate with result as the callback runs
    /// the check off the calling thread.
    /// </summary>
    public delegate int Method(double Er, double MX, double MT);
    #region "リソース管理"
    /// <summary>
    /// With disposing true, the native spectrum is freed through ReleaseBuffers; with false,
    /// nothing is released.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseBuffers();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
