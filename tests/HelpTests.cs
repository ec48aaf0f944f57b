/*
 * Checks that the three help items hand two manual paths and a web address to the desktop opener,
 * and that the info item reports the version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Radar3D_Light;
using Xunit;

public class HelpTests
{
	[Fact]
	public void HelpOpensTheManualsAndHomepageAndShowsTheVersion()
	{
		// the desktop opener is replaced by one that only records what it was asked to open
		string bin = App.TempDir(), opened = Path.Combine(bin, "opened");
		string opener = Path.Combine(bin, "xdg-open");
		// The replacement script appends its first argument as one line to the record file.
		File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
		Process.Start("chmod", "+x " + opener).WaitForExit();
		// Putting the folder first on PATH makes this script the xdg-open that gets found.
		Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));

		using (var d = new Dialogs())
		{
			MainForm form = App.Open();
			d.Messages.Clear();
			foreach (string item in new[] { "MenuHelpManual", "MenuHelpManualS", "MenuHelpOBSANIXHomepage" })
				App.Call(form, item + "_Click");
			// Waits up to 100 × 50 ms, five seconds, for three recorded lines, because the opener
			// runs as a separate process.
			for (int i = 0; i < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 3); i++) Thread.Sleep(50);
			string dir = Path.GetDirectoryName(Application.ExecutablePath);
			string[] asked = File.ReadAllLines(opened);
			Assert.Contains(Path.Combine(dir, "Manual_En.pdf"), asked);
			Assert.Contains(Path.Combine(dir, "sManual_En.pdf"), asked);
			Assert.Contains(asked, a => a.StartsWith("http"));
			Assert.True(File.Exists(Path.Combine(dir, "Manual_En.pdf")) && File.Exists(Path.Combine(dir, "sManual_En.pdf")));

			App.Call(form, "MenuHelpInfo_Click");
			Assert.StartsWith("Radar 3D_Light Ver.", d.Messages[0]);
			form.Close();
		}
	}
}
