/*
 * Drives a loaded main window through its handlers and compares copied bitmaps before and after.
 * The steps are cursor presses in the plan and both sections; the depth window, sensitivity and
 * core size buttons; rotation, mirroring and the migrated-section toggle; mode and permittivity
 * changes; refusals without the key; and image output. Helpers copy pictures, sum brightness,
 * compare pixels exactly and send a press as MouseDown then MouseUp at one point.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Radar3D_Light;
using Xunit;

public class ViewTests
{
	/// <summary>A copy of the view's bitmap: the view releases the one it shows when it takes a new one.</summary>
	static Bitmap Image(MainForm form, string box)
	{
		return new Bitmap(App.Get<PictureBox>(form, box).Image);
	}

	static long Brightness(Bitmap b)
	{
		// Only the red channel is summed; the tests compare totals before and after, so the
		// relative change is what counts.
		long sum = 0;
		for (int y = 0; y < b.Height; y++)
			for (int x = 0; x < b.Width; x++)
				sum += b.GetPixel(x, y).R;
		return sum;
	}

	static bool Same(Bitmap a, Bitmap b)
	{
		// A different size is a mismatch before any pixel is read; otherwise every pixel must
		// match exactly.
		if (a.Size != b.Size) return false;
		for (int y = 0; y < a.Height; y++)
			for (int x = 0; x < a.Width; x++)
				if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
		return true;
	}

	static void Press(MainForm form, string view, int x, int y)
	{
		var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		App.Call(form, view + "_MouseDown", null, e);
		App.Call(form, view + "_MouseUp", null, e);
	}

	[Fact]
	public void CursorFollowsPressesInThePlanAndBothSections()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d);
			Data3D data = App.Data(form);
			Bitmap slice = Image(form, "pb2DViewX");
			// Keeps the shown image itself, not a copy, to see whether the press disposes it.
			System.Drawing.Image shown = App.Get<PictureBox>(form, "pb2DViewX").Image;
			PictureBox a = App.Get<PictureBox>(form, "pb3DViewACursol");
			Press(form, "pb3DViewACursol", (a.Width - 1) / 4, (a.Height - 1) / 2);
			// A disposed System.Drawing image throws ArgumentException on Width, which shows the
			// old slice was released.
			Assert.Throws<ArgumentException>(() => shown.Width);
			// curPosX is a 0–1 fraction of the volume; here a quarter of the box width gives 0.75,
			// and the X label shows GetXcm of it to one decimal.
			Assert.Equal(0.75, App.Get<double>(form, "curPosX"), 2);
			Assert.Equal(string.Format("{0:0.0}", data.GetXcm(App.Get<double>(form, "curPosX"))), App.Get<Label>(form, "tbCursolX").Text);
			Assert.False(Same(slice, Image(form, "pb2DViewX")));

			PictureBox x = App.Get<PictureBox>(form, "pb2DViewXCursol");
			App.Call(form, "pb3DViewACursol_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
			Assert.Equal(0.75, App.Get<double>(form, "curPosX"), 2);
			Press(form, "pb2DViewXCursol", (x.Width - 1) / 2, 0);
			// Across the X section a press maps to depth: with a width of 201, (200/2)/200 = 0.5;
			// after this press at the top row, curPosY reads 1.0.
			Assert.Equal((double)((x.Width - 1) / 2) / (x.Width - 1), App.Get<double>(form, "curPosZ"));
			Assert.Equal(1.0, App.Get<double>(form, "curPosY"));
			Assert.Equal(string.Format("{0:0.0}", data.GetZcm(App.Get<double>(form, "curPosZ"))), App.Get<Label>(form, "tbCursolZ").Text);

			PictureBox y = App.Get<PictureBox>(form, "pb2DViewYCursol");
			Press(form, "pb2DViewYCursol", 0, y.Height - 1);
			Assert.Equal(1.0, App.Get<double>(form, "curPosX"));
			Assert.Equal(1.0, App.Get<double>(form, "curPosZ"));

			// at the far edge (1.0) the sections and the trace show the last column and row
			int xs = App.Get<int>(data, "XSize"), ys = App.Get<int>(data, "YSize");
			int[] comp = App.Get<int[]>(data, "CompData");
			// Each sample becomes 10·column − 5·row, so with a 21 × 21 plan the last column holds
			// 200 and the last row adds −100.
			for (int i = 0; i < comp.Length; i++) comp[i] = 10 * (i % xs) - 5 * (i / xs % ys);
			// A slice pixel reads value·0.5 + 128: with xs = 21, 10·20·0.5 + 128 = 228, and in the
			// next line −5·20·0.5 + 128 = 78.
			Assert.Equal(Convert.ToInt32(10 * (xs - 1) * 0.5) + 128, data.GetXSlice(1.0, 0, false).GetPixel(0, ys - 1).R);
			Assert.Equal(Convert.ToInt32(-5 * (ys - 1) * 0.5) + 128, data.GetYSlice(1.0, 0, false).GetPixel(xs - 1, 0).R);
			// The A-mode trace centres at 384, half of its 768 width, and adds the raw value: 200
			// − 100 + 384 = 484.
			Assert.Equal(10 * (xs - 1) - 5 * (ys - 1) + 384, data.GetAMode(1.0, 1.0, 768, 100, 0, false)[0].X);
			form.Close();
		}
	}

	[Fact]
	public void DepthWindowSensitivityAndCoreSizeKeepTheirLimitsAndRerender()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d);
			int depth = App.Data(form).GetMaxDepth();
			TrackBar top = App.Get<TrackBar>(form, "barViewTop"), width = App.Get<TrackBar>(form, "barViewWidth");
			Bitmap plan = Image(form, "pb3DViewA");
			App.Call(form, "button2_Click");
			Assert.Equal("1", App.Get<Label>(form, "tbViewTop").Text);
			Assert.Equal(depth - 1, width.Maximum);
			Assert.False(Same(plan, Image(form, "pb3DViewA")));
			// top.Maximum follows depth minus the window width: with depth 42 and width 41, only 0
			// or 1 is left; 60 clicks overshoot either limit and stay clamped.
			for (int i = 0; i < 60; i++) App.Call(form, "button4_Click");
			Assert.Equal(depth - 1, width.Value);
			Assert.Equal(1, top.Maximum);
			for (int i = 0; i < 60; i++) App.Call(form, "button1_Click");
			Assert.Equal(0, top.Value);

			long before = Brightness(Image(form, "pb3DViewA"));
			App.Call(form, "button6_Click");
			Assert.Equal("+1", App.Get<Label>(form, "tbSens").Text);
			Assert.True(Brightness(Image(form, "pb3DViewA")) > before);

			App.Call(form, "button8_Click");
			Assert.Equal("11", App.Get<Label>(form, "tbCoreSize").Text);
			form.Close();
		}
	}

	[Fact]
	public void ViewMenuRerendersAndRelaysOut()
	{
		using (var d = new Dialogs())
		{
			// Five vertical and three horizontal lines at 5 cm pitch span 20 × 10 cm, so the plan
			// is 21 × 11 pixels.
			MainForm form = App.Loaded(d, 5, 3);
			Bitmap plan = Image(form, "pb3DViewA");
			Assert.Equal(new Size(21, 11), plan.Size);
			Size box = App.Get<PictureBox>(form, "pb3DViewA").Size;

			App.Call(form, "MenuViewRotateRight_Click");
			Assert.Equal(new Size(11, 21), Image(form, "pb3DViewA").Size);
			Size turned = App.Get<PictureBox>(form, "pb3DViewA").Size;
			// Rotating swaps the image size, and the picture box reshapes from wide to tall.
			Assert.True(turned.Height > turned.Width && box.Width > box.Height, box + " " + turned);
			App.Call(form, "MenuViewRotateNone_Click");
			App.Call(form, "MenuViewReverseX_Click");
			// Clone before RotateFlip, which changes the bitmap in place; mirroring X back must
			// give the first plan.
			var flipped = (Bitmap)Image(form, "pb3DViewA").Clone();
			flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
			Assert.True(Same(plan, flipped));
			App.Call(form, "MenuViewReverseNone_Click");

			Bitmap slice = Image(form, "pb2DViewX");
			// The handler runs with the item already unchecked, and the X section must change.
			App.Get<ToolStripMenuItem>(form, "MenuView2DMig").Checked = false;
			App.Call(form, "MenuView2DMig_Click");
			Assert.False(Same(slice, Image(form, "pb2DViewX")));

			// MakePrintBMP is called three times; the grid and then the core mark must each change
			// the page.
			Bitmap page = (Bitmap)App.Call(form, "MakePrintBMP");
			App.Get<ToolStripMenuItem>(form, "MenuViewGrid").Checked = true;
			Bitmap grid = (Bitmap)App.Call(form, "MakePrintBMP");
			Assert.False(Same(page, grid));
			App.Get<ToolStripMenuItem>(form, "MenuViewCoreMark").Checked = true;
			App.Call(form, "MenuViewCoreMark_Click");
			Assert.False(Same(grid, (Bitmap)App.Call(form, "MakePrintBMP")));
			form.Close();
		}
	}

	[Fact]
	public void ModesAndErApplyWorkBehindTheKeyCheck()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d);
			Data3D data = App.Data(form);
			App.Call(form, "MenuModeSurface_Click");
			Assert.Equal(1, data.GetMode());
			Assert.Equal(3, App.Get<TrackBar>(form, "barViewWidth").Value);
			App.Call(form, "MenuModeNormal_Click");
			Assert.Equal(0, data.GetMode());
			Assert.Equal(20, App.Get<TrackBar>(form, "barViewWidth").Value);

			int depth = data.GetMaxDepth();
			// A clone is kept because MigData may be rewritten in place when Er changes.
			int[] migrated = (int[])App.Get<int[]>(data, "MigData").Clone();
			App.Call(form, "ChangeEr", 5.0);
			Assert.Equal(5.0, data.GetEr());
			// A lower Er raises the speed by √(8/5) ≈ 1.26, so the same time span reaches deeper.
			Assert.True(data.GetMaxDepth() > depth);
			Assert.NotEqual(migrated, App.Get<int[]>(data, "MigData"));
			Assert.Empty(d.Messages);
			form.Close();
		}
	}

	[Fact]
	public void KeyGatedControlsRefuseWithoutTheKey()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d);
			string refused = App.Data(form).GetMessage("HaspErr1");
			TrackBar er = App.Get<TrackBar>(form, "barEr");
			// The bar holds Er in tenths, so 8.0 is 80; without the key a scroll to 120 is put
			// back to 80.
			er.Value = 120;
			App.Call(form, "barEr_Scroll");
			Assert.Equal(80, er.Value);
			App.Call(form, "button10_Click");
			App.Call(form, "btnEr_Click");
			Assert.Equal(80, er.Value);
			Assert.Equal(8.0, App.Data(form).GetEr());
			// The bar, button10 and btnEr each show the HaspErr1 refusal once.
			Assert.Equal(new[] { refused, refused, refused }, d.Messages);

			// The drop-down handlers set the enabled state of the gated items as the menus open.
			App.Call(form, "MenuFile_DropDownOpening");
			App.Call(form, "MenuMode_DropDownOpening");
			foreach (string item in new[] { "MenuFileRead2D", "MenuSave3D", "MenuModeNormal", "MenuModeSurface" })
				Assert.False(App.Get<ToolStripMenuItem>(form, item).Enabled, item);
			form.Close();
		}
	}

	[Fact]
	public void ImagesGoToJpegClipboardAndPrinterAsTheSettingsSay()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Loaded(d);
			string dir = App.TempDir();
			d.FileName = Path.Combine(dir, "view");
			App.Call(form, "MenuImageSave_Click");
			// The message holds the saved file name, a line break and the MsgJpegEnd text; the
			// name may end in .jpg or .jpeg.
			string[] saved = d.Messages[0].Split(new[] { "\r\n" }, StringSplitOptions.None);
			Assert.Equal(App.Data(form).GetMessage("MsgJpegEnd"), saved[1]);
			Assert.Matches(@"^view\.jpe?g$", saved[0]);
			string file = Path.Combine(dir, saved[0]);
			int plain;
			using (Image jpeg = System.Drawing.Image.FromFile(file)) plain = jpeg.Width;
			// Mono's file dialog opens in the last folder and makes thumbnails of its images on a
			// thread that can deadlock with the accepting button, so no image is left there
			File.Delete(file);

			// With B-mode and A-mode added, the image is wider by one X-section box.
			App.Get<ToolStripMenuItem>(form, "MenuImageSettingsBMode").Checked = true;
			App.Get<ToolStripMenuItem>(form, "MenuImageSettingsAMode").Checked = true;
			string sections = Path.Combine(dir, "sections.jpg");
			d.FileName = sections;
			App.Call(form, "MenuImageSave_Click");
			using (Image jpeg = System.Drawing.Image.FromFile(sections))
				Assert.Equal(plain + App.Get<PictureBox>(form, "pb2DViewX").Width, jpeg.Width);
			File.Delete(sections);

			d.Messages.Clear();
			App.Call(form, "MenuImageClip_Click");
			Assert.Equal(new[] { App.Data(form).GetMessage("MsgClipEnd") }, d.Messages);
			Assert.True(Clipboard.ContainsImage());

			var page = new Bitmap(850, 1100);
			using (Graphics g = Graphics.FromImage(page))
			{
				g.Clear(Color.White);
				// Margins of 50 give a 750 × 1000 printable area on an 850 × 1100 page.
				var e = new PrintPageEventArgs(g, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), new PageSettings());
				// HasMorePages starts true, so false afterwards means the handler set it.
				e.HasMorePages = true;
				App.Call(form, "printDocument1_PrintPage", null, e);
				Assert.False(e.HasMorePages);
			}
			// An all-white page would sum to 850·1100·255 in red, so a smaller total means
			// something was drawn.
			Assert.True(Brightness(page) < 850L * 1100 * 255);
			form.Close();
		}
	}
}
