using System;
using System.IO;
using System.Text;

/// <summary>
/// Writes numbered 2D scan files as the radar stores them: a header whose first line holds the
/// system tag, a second line "…:date", "END", then one record per trace. Trace 0 is the empty
/// reference; every other trace carries a Ricker echo of one point reflector at (X0, Y0, Depth) cm.
/// </summary>
class ScanFiles
{
	public string Tag = "NJJ-105";
	public bool Binary = true;
	public int VCount = 5, HCount = 5, Pitch = 5, Traces = 100;
	public double X0 = 10, Y0 = 10, Depth = 15, Er = 8, Amplitude = 600;
	public string DateLine = "DATE:2026/12/18 10:00";

	public string Write(string dir, int extra = 0)
	{
		Directory.CreateDirectory(dir);
		bool typeA = Tag == "NJJ-95A";
		int record = typeA ? 217 : 769, samples = typeA ? 143 : 512;
		double dx = Tag == "NJJ-105" ? 0.25 : 0.5, dz = typeA ? 0.041958 : 1.5625E-2;
		int first = Tag == "NJJ-105" ? 2 : 1;
		string name = null;
		for (int n = 0; n < VCount + HCount + extra; n++)
		{
			var data = new MemoryStream();
			for (int t = 0; t < Traces; t++)
			{
				double along = (t - first) * dx;
				bool vertical = n < VCount;
				double x = vertical ? n * Pitch : along, y = vertical ? along : (n - VCount) * Pitch;
				double r = Math.Sqrt((x - X0) * (x - X0) + (y - Y0) * (y - Y0) + Depth * Depth);
				double t0 = 2 * r / (29.9792458 / Math.Sqrt(Er));
				var s = new int[samples];
				for (int k = 0; t > 0 && k < samples; k++)
				{
					double a = Math.PI * 1.2 * (k * dz - t0);
					s[k] = (int)Math.Round(Amplitude * (1 - 2 * a * a) * Math.Exp(-a * a));
				}
				data.Write(Record(s, record), 0, record);
			}
			var file = new MemoryStream();
			byte[] head = Encoding.ASCII.GetBytes(Tag + " test scan\r\n" + DateLine + "\r\nEND\r\n" + (Binary ? "   " : ""));
			file.Write(head, 0, head.Length);
			byte[] body = data.ToArray();
			if (Binary)
				file.Write(body, 0, body.Length);
			else
				foreach (byte b in body)
				{
					byte[] h = Encoding.ASCII.GetBytes(b.ToString("X2") + "\r\n");
					file.Write(h, 0, 4);
				}
			string path = Path.Combine(dir, (Binary ? "B" : "T") + "0000001." + (n + 1).ToString("000"));
			File.WriteAllBytes(path, file.ToArray());
			if (n == 0) name = path;
		}
		return name;
	}

	/// <summary>Packs 12-bit samples (offset 2048) two to three bytes after one leading byte.</summary>
	static byte[] Record(int[] s, int length)
	{
		var b = new byte[length];
		int i = 0, p = 1;
		for (; i + 1 < s.Length; i += 2, p += 3)
		{
			int r0 = s[i] + 2048, r1 = s[i + 1] + 2048;
			b[p] = (byte)(((r0 >> 8) << 4) | (r1 >> 8));
			b[p + 1] = (byte)r0;
			b[p + 2] = (byte)r1;
		}
		if (i < s.Length)
		{
			int r = s[i] + 2048;
			b[p] = (byte)((r >> 8) << 4);
			b[p + 1] = (byte)r;
		}
		return b;
	}
}
