/*
 * Maps a 3D spectrum from frequency to vertical wavenumber for Stolt migration and passes the
 * result through ifft3d and ReFormat into an int volume. Migration reads fftr/ffti without writing
 * them, so one spectrum can be migrated again and again. StartErChk waits until INPUT is null,
 * fills FFTR, FFTI and INPUT, and runs ErChk through BeginInvoke with result as its callback; the
 * delegate frees and nulls FFTR and FFTI once ErChk returns.
 */
using System;
using System.Threading;

partial class FData
{
    /// <summary>
    /// Stolt (f-k) マイグレーション
    /// fftr/ffti は MakeFData が作成した [ky][ω][kx] のスペクトル（変更しない）、
    /// 結果は Filter と同じく逆FFTと ReFormat を通して data に書き込む
    /// </summary>
    /// <param name="Er">比誘電率</param>
    /// <param name="MX">トレース間隔(m)</param>
    /// <param name="MT">サンプリング間隔(s)</param>
    public unsafe void Migration(double* fftr, double* ffti, int[] data, double Er, double MX, double MT)
    {
        int size = FXSize * FYSize * FZSize;
        // calloc zero-fills, so every bin the loop skips stays zero; if any of the four buffers is
        // missing, data is left untouched and only the buffers obtained are freed below.
        double* migr = (double*)calloc((uint)size, 8);
        double* migi = (double*)calloc((uint)size, 8);
        double* tempr = (double*)calloc((uint)size, 8);
        double* tempi = (double*)calloc((uint)size, 8);
        if (migr != null && migi != null && tempr != null && tempi != null)
        {
            //爆発反射面モデルの速度 v/2
            double v = 2.99792458E8 / Math.Sqrt(Er);
            // a and b rescale kx and ky into kz units: with Er 8, MX 0.01, MT 0.0625E-9 and 32 ×
            // 32 × 128 bins, v ≈ 1.06E8 and a = 1.06E8·128·0.0625E-9/(2·32·0.01) ≈ 1.32.
            double a = v * FZSize * MT / (2.0 * FXSize * MX);
            double b = v * FZSize * MT / (2.0 * FYSize * MX);
            int x, y, z;
            double r, i;
            for (y = 0; y < FYSize; y++)
            {
                // Folds bin indices to signed wavenumbers: with FYSize 32, y = 15 stays 15 and y =
                // 16 becomes −16.
                int ky = y < FYSize / 2 ? y : y - FYSize;
                for (z = 0; z < FZSize; z++)
                {
                    int kz = z < FZSize / 2 ? z : z - FZSize;
                    int row = (y * FZSize + z) * FXSize;
                    for (x = 0; x < FXSize; x++)
                    {
                        int kx = x < FXSize / 2 ? x : x - FXSize;
                        // The output at kz takes the input at |w| ≥ |kz|, with the sign of kz; w
                        // is 0 only when kz is 0, so those bins stay zero.
                        double w = Math.Sign(kz) * Math.Sqrt((double)kz * kz + a * kx * a * kx + b * ky * b * ky);
                        if (w == 0) continue;
                        // The column that starts at y·FZSize·FXSize + x and steps by FXSize is the
                        // [ky][ω][kx] frequency column for this kx and ky.
                        linear(fftr, ffti, FXSize, FZSize, y * FZSize * FXSize + x, w, FZSize / 2, &r, &i);
                        // kz/w lies between 0 and 1 and weights each moved sample.
                        migr[row + x] = r * kz / w;
                        migi[row + x] = i * kz / w;
                    }
                }
            }
            //逆FFT
            ifft3d(migr, migi, tempr, tempi, FXSize, FZSize, FYSize);
            //データの成形
            ReFormat(data, tempr);
        }
        if (migr != null) free(migr);
        if (migi != null) free(migi);
        if (tempr != null) free(tempr);
        if (tempi != null) free(tempi);
    }

    /// <summary>
    /// 比誘電率 Er での ErChk を非同期に開始する
    /// スペクトルは FFTR/FFTI に複製して保持する
    /// </summary>
    public unsafe IAsyncResult StartErChk(double* fftr, double* ffti, int[] input, double Er, double MX, double MT)
    {
        //前回の result が複製を解放し終えるまで待つ
        while (INPUT != null) Thread.Sleep(1);
        int size = GetFDataSize();
        long bytes = (long)size * 8;
        FFTR = (double*)calloc((uint)size, 8);
        FFTI = (double*)calloc((uint)size, 8);
        Buffer.MemoryCopy(fftr, FFTR, bytes, bytes);
        Buffer.MemoryCopy(ffti, FFTI, bytes, bytes);
        INPUT = input;
        Method d = delegate(double er, double mx, double mt)
        {
            //IsCompleted の時点で結果が読め、複製が解放済みであるようにする
            ErChkResult = ErChk(er, mx, mt);
            free(FFTR);
            FFTR = null;
            free(FFTI);
            FFTI = null;
            return ErChkResult;
        };
        return d.BeginInvoke(Er, MX, MT, new AsyncCallback(result), d);
    }
}
