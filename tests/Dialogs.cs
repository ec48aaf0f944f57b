using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Radar3D_Light;

/// <summary>
/// Answers the program's modal windows on the test thread: message boxes are recorded and
/// closed, file dialogs get FileName typed in and accepted, the data dialog is set up by DataInfo
/// and read, and the progress window's button is pressed when StopProgress is set. A timer on
/// the test thread scans the open windows from within the modal loops.
/// </summary>
sealed class Dialogs : IDisposable
{
	public readonly List<string> Messages = new List<string>();
	public string FileName;
	public Action<SetDataInfo> DataInfo;
	public bool StopProgress;
	readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
	readonly List<Form> seen = new List<Form>(), pressing = new List<Form>();

	public Dialogs()
	{
		timer.Interval = 30;
		timer.Tick += delegate { Scan(); };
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

	void Scan()
	{
		var forms = new List<Form>();
		foreach (Form f in Application.OpenForms) forms.Add(f);
		seen.RemoveAll(f => !f.Visible);
		foreach (Form f in forms)
		{
			// only the window on top is enabled; it is answered once it has been seen fully shown
			if (!f.Visible || !f.Enabled || pressing.Contains(f)) continue;
			if (!seen.Contains(f)) { seen.Add(f); continue; }
			if (f.GetType().Name == "MessageBoxForm")
			{
				Messages.Add((string)Field(f, "msgbox_text"));
				Press(f, ((Button[])Field(f, "buttons"))[0]);
			}
			else if (f is SetDataInfo)
			{
				if (DataInfo != null) DataInfo((SetDataInfo)f);
				Press(f, (Button)Field(f, "btnRead"));
			}
			else if (f is ProcMessage)
			{
				if (StopProgress) Press(f, (Button)Field(f, "btnStop"));
			}
			else if (f.GetType().Name == "DialogForm" && Field(f, "owner") is FileDialog)
			{
				FileDialog d = (FileDialog)Field(f, "owner");
				((ComboBox)Field(d, "fileNameComboBox")).Text = FileName;
				Press(f, (Button)Field(d, "openSaveButton"));
			}
		}
	}

	/// <summary>
	/// Presses the button after this scan has returned, so that a window the press opens is
	/// answered by a later scan.
	/// </summary>
	void Press(Form f, Button b)
	{
		seen.Remove(f);
		pressing.Add(f);
		f.BeginInvoke((MethodInvoker)delegate
		{
			pressing.Remove(f);
			b.PerformClick();
		});
	}

	public void Dispose()
	{
		timer.Stop();
		timer.Dispose();
	}
}
