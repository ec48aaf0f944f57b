/*
 * Builds the diffraction hyperbola of one point in a 32 × 32 × 128 volume and migrates its
 * spectrum with FData. It then checks that the energy gathers at the apex, that the flanks fade
 * and that a second run gives the same volume.
 */
using System;
using System.IO;
using Xunit;

public class MigrationTests
{
	const int N = 32, Z = 128, Apex = 40;
	const double Er = 8, MX = 0.01, MT = 0.0625E-9;

	/// <summary>One point diffractor under the centre: a hyperbola of Ricker echoes made at Er.</summary>
	static int[] Hyperbola()
	{
		var data = new int[Z * N * N];
		// About 10.6 cm/ns at Er 8; one trace step is 1 cm, because MX is 0.01 m.
		double v = 29.9792458 / Math.Sqrt(Er);	// cm/ns
		for (int y = 0; y < N; y++)
			for (int x = 0; x < N; x++)
			{
				double r = Math.Sqrt((x - N / 2) * (x - N / 2) + (y - N / 2) * (y - N / 2));
				// Two-way time in samples of 0.0625 ns: the slant term 2r/v in ns divided by the
				// sample length, combined with the apex at 40.
				double t = Math.Sqrt(Apex * Apex + Math.Pow(2 * r / v / 0.0625, 2));
				for (int z = 0; z < Z; z++)
				{
					double a = Math.PI * 1.2 * (z - t) * 0.0625;
					data[(z * N + y) * N + x] = (int)(1000 * (1 - 2 * a * a) * Math.Exp(-a * a));
				}
			}
		return data;
	}

	static unsafe int[] Migrate(FData fd, double[] fr, double[] fi)
	{
		var output = new int[Z * N * N];
		fixed (double* r = fr, i = fi) fd.Migration(r, i, output, Er, MX, MT);
		return output;
	}

	static int At(int[] d, int x, int y, int z)
	{
		return d[(z * N + y) * N + x];
	}

	[Fact]
	public unsafe void PointDiffractorFocusesAtItsApexAndTheSpectrumIsKept()
	{
		int[] input = Hyperbola();
		var fd = new FData(N, N, Z, 0);
		var fr = new double[fd.GetFDataSize()];
		var fi = new double[fd.GetFDataSize()];
		fixed (double* r = fr, i = fi) fd.MakeFData(input, r, i);

		int[] first = Migrate(fd, fr, fi);
		int peak = 0, px = 0, py = 0, pz = 0;
		for (int z = 0; z < Z; z++)
			for (int y = 0; y < N; y++)
				for (int x = 0; x < N; x++)
					if (At(first, x, y, z) > peak) { peak = At(first, x, y, z); px = x; py = y; pz = z; }
		Assert.Equal(N / 2, px);
		Assert.Equal(N / 2, py);
		Assert.InRange(pz, Apex - 2, Apex + 2);
		Assert.True(peak > 2 * At(input, N / 2, N / 2, Apex), "focused peak " + peak);

		// a flank 10 cm from the apex, at the time where the hyperbola passed
		double v = 29.9792458 / Math.Sqrt(Er);
		// For r = 10: 2·10/10.6/0.0625 ≈ 30.2 and √(1600 + 912) ≈ 50.1, so tz is 50.
		int tz = (int)Math.Round(Math.Sqrt(Apex * Apex + Math.Pow(2 * 10 / v / 0.0625, 2)));
		Assert.True(Math.Abs(At(first, N / 2 + 10, N / 2, tz)) * 4 < At(input, N / 2 + 10, N / 2, tz));

		// Equality with the first run shows that Migration left fr and fi unchanged.
		Assert.Equal(first, Migrate(fd, fr, fi));
		fd.Dispose();
	}
}
