using System;
using Xunit;

public class FilterTests
{
	const int Z = 64;

	/// <summary>The gain of the band-pass filter for a cosine at frequency bin k of Z samples.</summary>
	static double Gain(int k)
	{
		var data = new int[Z];
		for (int z = 0; z < Z; z++) data[z] = (int)Math.Round(10000 * Math.Cos(2 * Math.PI * k * z / Z));
		var fd = new FData(1, 1, Z, 0);
		Assert.Equal(0, fd.Filter(data, 1000, 5, 16));
		fd.Dispose();
		return data[0] / 10000.0;
	}

	[Fact]
	public void TapersRiseFromTheLowCutAndFallToZeroAtTheHighCut()
	{
		// Z / 1000 = 0, Z / 5 = 12 and Z / 16 = 4: a rise over bins 0 to 4, the pass band to 8,
		// a fall to nothing at 12 and nothing above, up to the highest bin Z / 2
		Assert.Equal(0, Gain(0), 3);
		Assert.Equal(0.5, Gain(2), 3);
		Assert.Equal(1, Gain(6), 3);
		Assert.Equal(0.5 - Math.Cos(Math.PI / 4) / 2, Gain(11), 3);
		Assert.Equal(0, Gain(13), 3);
		Assert.Equal(0, Gain(Z / 2), 3);
	}
}
