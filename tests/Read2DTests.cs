/*
 * Reads generated scan files into Data3D, either through the File menu or by calling Read2D
 * directly. It checks the resulting volume, the decoding of binary and hex text, the type chosen
 * for each header tag, the error messages and the stop button.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Radar3D_Light;
using Xunit;

public class Read2DTests
{
	static Data3D ReadDirect(string file, int v = 5, int h = 5, int mode = 0)
	{
		var data = new Data3D();
		data.Read2D(v, h, 5, mode, file);
		// Pumping runs queued window events before the result is inspected.
		App.Pump();
		return data;
	}

	[Fact]
	public void BinaryScansReadThroughTheMenuGiveAVolumeWithTheReflectorInPlace()
	{
		string file = new ScanFiles().Write(App.TempDir());
		using (var d = new Dialogs())
		{
			MainForm form = App.Open();
			App.Read2D(form, d, file, 5, 5, 5);
			Data3D data = App.Data(form);
			Assert.True(data.HasData());
			Assert.Equal("Radar 3D_Light  " + file, form.Text);
			Assert.Equal(42, data.GetMaxDepth());
			Assert.Equal(8.0, data.GetEr());
			// the migrated peak stands under the middle of the 21 × 21 cm plan, about 15 cm deep
			int[] mig = App.Get<int[]>(data, "MigData");
			// The plan is 21 × 21 points (four 5 cm gaps each way) with 128 depth planes, so the
			// index (z·21 + y)·21 + x splits into x = peak % 21, y = peak / 21 % 21 and z = peak /
			// 441.
			int peak = Array.IndexOf(mig, mig.Max());
			Assert.Equal(10, peak % 21);
			Assert.Equal(10, peak / 21 % 21);
			// z / 128 is the depth as a fraction of the volume, which is the form GetZcm takes.
			Assert.InRange(data.GetZcm(peak / (21 * 21) / 128.0), 13, 18);
			Assert.NotNull(App.Get<PictureBox>(form, "pb3DViewA").Image);
			form.Close();
		}
	}

	[Fact]
	public void HexTextDecodesLikeBinaryAndEachTagSelectsItsType()
	{
		using (var d = new Dialogs())
		{
			var scans = new ScanFiles();
			int[] binary = App.Get<int[]>(ReadDirect(scans.Write(App.TempDir())), "CompData");
			scans.Binary = false;
			Assert.Equal(binary, App.Get<int[]>(ReadDirect(scans.Write(App.TempDir())), "CompData"));

			// Each tag is paired with the Type value it should set.
			foreach (var tag in new[] { Tuple.Create("NJJ-105", 3), Tuple.Create("NJJ-95B", 2), Tuple.Create("NJJ-95A", 1) })
			{
				Data3D data = ReadDirect(new ScanFiles { Tag = tag.Item1 }.Write(App.TempDir()));
				Assert.True(data.HasData(), tag.Item1);
				Assert.Equal(tag.Item2, App.Get<int>(data, "Type"));
			}
			Assert.Empty(d.Messages);
		}
	}

	[Fact]
	public void ReadErrorsShowTheirMessageAndLeaveNoData()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Open();
			d.Messages.Clear();
			Data3D messages = App.Data(form);

			// A vertical count of 26 is refused with TooBig.
			App.Read2D(form, d, new ScanFiles().Write(App.TempDir()), 26, 5, 5);
			Assert.Equal(new[] { messages.GetMessage("TooBig") }, d.Messages);

			d.Messages.Clear();
			// Six vertical lines are asked for, but only ten files, five and five, were written,
			// so the count does not match.
			App.Read2D(form, d, new ScanFiles().Write(App.TempDir()), 6, 5, 5);
			Assert.Equal(new[] { messages.GetMessage("MeasureCountErr") }, d.Messages);
			Assert.False(App.Data(form).HasData());

			d.Messages.Clear();
			App.Read2D(form, d, new ScanFiles { Tag = "XYZ-001" }.Write(App.TempDir()), 5, 5, 5);
			Assert.Equal(new[] { messages.GetMessage("TypeSelectErr") }, d.Messages);
			Assert.False(App.Data(form).HasData());

			d.Messages.Clear();
			// A date line with no colon after its tag makes the file unreadable.
			App.Read2D(form, d, new ScanFiles { DateLine = "DATE 2026/12/18" }.Write(App.TempDir()), 5, 5, 5);
			Assert.Equal(new[] { messages.GetMessage("Read2DFileErr") }, d.Messages);
			Assert.False(App.Data(form).HasData());
			Assert.Equal("Radar 3D_Light", form.Text);
			form.Close();
		}
	}

	[Fact]
	public void TheStopButtonEndsTheReadWithNoData()
	{
		using (var d = new Dialogs { StopProgress = true })
		{
			Data3D data = ReadDirect(new ScanFiles().Write(App.TempDir()));
			Assert.Equal(new[] { data.GetMessage("FrmProcStop") }, d.Messages);
			Assert.False(data.HasData());
		}
	}

	[Fact]
	public void EstimatedPermittivityIsOneThatChkErTried()
	{
		using (var d = new Dialogs())
		{
			Data3D data = ReadDirect(new ScanFiles().Write(App.TempDir()), mode: 1);
			Assert.Empty(d.Messages);
			Assert.True(data.HasData());
			double er = data.GetEr();
			Assert.InRange(er, 4, 12);
			// er·2 % 1 being 0 means er is a multiple of 0.5.
			Assert.Equal(0, er * 2 % 1);
		}
	}
}
