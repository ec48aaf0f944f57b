using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Radar3D_Light;

/// <summary>
/// Answers the program's modal windows from a timer on the test thread: message boxes are
/// recorded and closed, file dialogs get FileName typed in and accepted, the data dialog is set
/// up by DataInfo and read, and the progress window's button is pressed when StopProgress is set.
/// </summary>
sealed class Dialogs : IDisposable
{
	public readonly List<string> Messages = new List<string>();
	public string FileName;
	public Action<SetDataInfo> DataInfo;
	public bool StopProgress;
	readonly Timer timer = new Timer();

	public Dialogs()
	{
		timer.Interval = 30;
		timer.Tick += Tick;
		timer.Start();
	}

	public static object Field(object o, string name)
	{
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(o);
		}
	}

	void Tick(object sender, EventArgs e)
	{
		foreach (Form f in new List<Form>(ListForms()))
		{
			if (!f.Visible) continue;
			if (f.GetType().Name == "MessageBoxForm")
			{
				Messages.Add((string)Field(f, "msgbox_text"));
				((Button[])Field(f, "buttons"))[0].PerformClick();
			}
			else if (f is SetDataInfo)
			{
				if (DataInfo != null) DataInfo((SetDataInfo)f);
				((Button)Field(f, "btnRead")).PerformClick();
			}
			else if (f is ProcMessage)
			{
				if (StopProgress) ((Button)Field(f, "btnStop")).PerformClick();
			}
			else if (f.GetType().Name == "DialogForm" && Field(f, "owner") is FileDialog)
			{
				FileDialog d = (FileDialog)Field(f, "owner");
				((ComboBox)Field(d, "fileNameComboBox")).Text = FileName;
				((Button)Field(d, "openSaveButton")).PerformClick();
			}
		}
	}

	static IEnumerable<Form> ListForms()
	{
		foreach (Form f in Application.OpenForms) yield return f;
	}

	public void Dispose()
	{
		timer.Stop();
		timer.Dispose();
	}
}
