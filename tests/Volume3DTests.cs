/*
 * Checks that saving a loaded radar volume and reading it into a new form restores the data and
 * view settings. Also checks that reading a cut-short file shows the read-error message and leaves
 * no data. Both tests drive the form through App helpers that call handlers and fields by name,
 * while a Dialogs object supplies file names and collects shown messages.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Radar3D_Light;
using Xunit;

public class Volume3DTests
{
	[Fact]
	public void SaveThenReadRestoresDataAndViewSettings()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d, 5, 3);
			App.Call(form, "ChangeEr", 7.5);
			// The expected bar values checked after reading depend on this exact click sequence,
			// so changing it changes those expectations.
			foreach (string button in new[] { "button2", "button2", "button3", "button6", "button8", "button8" })
				App.Call(form, button + "_Click");
			App.Set(form, "curPosX", 0.25);
			App.Set(form, "curPosY", 0.5);
			App.Set(form, "curPosZ", 0.75);
			App.Call(form, "MenuViewReverseY_Click");
			App.Call(form, "MenuViewRotateLeft_Click");
			// Captured before saving so the read-back volume can be compared element by element.
			int[] saved = App.Get<int[]>(App.Data(form), "CompData");

			// No extension is given, and the read below opens the name with .r3d7 appended.
			string file = Path.Combine(App.TempDir(), "volume");
			d.FileName = file;
			App.Call(form, "MenuSave3D_Click");
			Assert.Equal(new[] { App.Data(form).GetMessage("Saved") }, d.Messages);
			form.Close();

			MainForm read = App.Open();
			d.FileName = file + ".r3d7";
			App.Call(read, "MenuRead3D_Click");
			Data3D data = App.Data(read);
			Assert.True(data.HasData());
			Assert.Equal("Radar 3D_Light  " + file + ".r3d7", read.Text);
			Assert.Equal(saved, App.Get<int[]>(data, "CompData"));
			Assert.Equal(7.5, data.GetEr());
			// Er 7.5 appears as 75 on the bar, a tenfold scale.
			Assert.Equal(75, App.Get<TrackBar>(read, "barEr").Value);
			Assert.Equal(new[] { 0.25, 0.5, 0.75 }, new[] { App.Get<double>(read, "curPosX"), App.Get<double>(read, "curPosY"), App.Get<double>(read, "curPosZ") });
			Assert.Equal(2, App.Get<TrackBar>(read, "barViewTop").Value);
			Assert.Equal(19, App.Get<TrackBar>(read, "barViewWidth").Value);
			Assert.Equal(3, App.Get<TrackBar>(read, "barSens").Value);
			Assert.Equal(12, App.Get<TrackBar>(read, "barCoreSize").Value);
			Assert.True(App.Get<ToolStripMenuItem>(read, "MenuViewReverseY").Checked);
			Assert.True(App.Get<ToolStripMenuItem>(read, "MenuViewRotateLeft").Checked);
			Assert.False(App.Get<ToolStripMenuItem>(read, "MenuViewRotateNone").Checked);
			read.Close();
		}
	}

	[Fact]
	public void TruncatedVolumeShowsItsMessageAndLeavesNoData()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d);
			string file = Path.Combine(App.TempDir(), "cut.r3d7");
			d.FileName = file;
			App.Call(form, "MenuSave3D_Click");
			byte[] bytes = File.ReadAllBytes(file);
			// Drops the last 100 bytes so the volume cannot be read in full.
			File.WriteAllBytes(file, new System.ArraySegment<byte>(bytes, 0, bytes.Length - 100).ToArray());
			// Clears the save message so only the read outcome remains.
			d.Messages.Clear();

			App.Call(form, "MenuRead3D_Click");
			Assert.Equal(new[] { App.Data(form).GetMessage("3DReadErr") }, d.Messages);
			Assert.False(App.Data(form).HasData());
			// The title loses the file name when the read fails.
			Assert.Equal("Radar 3D_Light", form.Text);
			form.Close();
		}
	}
}
