/*
 * Opens the main window with no hardware key attached and checks the single warning, the menu
 * texts and which items stay enabled. It also checks that messages follow the thread's culture.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Radar3D_Light;
using Xunit;

public class StartTests
{
	[Fact]
	public void MainWindowOpensLaidOutWithTheNoKeyWarning()
	{
		using (var d = new Dialogs())
		{
			MainForm form = App.Open();
			// −3 is the no-key answer that keeps Read 2D and Save 3D disabled below.
			Assert.Equal(-3, new HKey().CheckHaspKey());
			Assert.Equal(new[] { App.Data(form).GetMessage("HaspErr") }, d.Messages);
			foreach (ToolStripMenuItem menu in App.Get<MenuStrip>(form, "menuStrip1").Items)
				Assert.NotEqual("", menu.Text);
			Assert.False(App.Get<ToolStripMenuItem>(form, "MenuFileRead2D").Enabled);
			Assert.False(App.Get<ToolStripMenuItem>(form, "MenuSave3D").Enabled);
			Assert.True(App.Get<ToolStripMenuItem>(form, "MenuRead3D").Enabled);
			form.Close();
		}
	}

	[Fact]
	public void MessagesFollowTheCulture()
	{
		// The culture is restored in finally, so later tests see the original one.
		CultureInfo before = Thread.CurrentThread.CurrentCulture;
		try
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP");
			Assert.Equal("比誘電率", new Data3D().GetMessage("Er"));
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Assert.Equal("Relative permittivity", new Data3D().GetMessage("Er"));
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = before;
		}
	}
}
