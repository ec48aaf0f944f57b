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
	readonly List<Form> seen = new List<Form>(), answered = new List<Form>();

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
		answered.RemoveAll(f => !f.Visible);
		seen.RemoveAll(f => !f.Visible);
		foreach (Form f in new List<Form>(ListForms()))
		{
			if (!f.Visible || answered.Contains(f)) continue;
			// a window is answered on the tick after it was first seen, when it is fully shown
			if (!seen.Contains(f)) { seen.Add(f); continue; }
			if (f.GetType().Name == "MessageBoxForm")
			{
				Messages.Add((string)Field(f, "msgbox_text"));
				Click(f, ((Button[])Field(f, "buttons"))[0]);
			}
			else if (f is SetDataInfo)
			{
				if (DataInfo != null) DataInfo((SetDataInfo)f);
				Click(f, (Button)Field(f, "btnRead"));
			}
			else if (f is ProcMessage)
			{
				if (StopProgress) Click(f, (Button)Field(f, "btnStop"));
			}
			else if (f.GetType().Name == "DialogForm" && Field(f, "owner") is FileDialog)
			{
				FileDialog d = (FileDialog)Field(f, "owner");
				((ComboBox)Field(d, "fileNameComboBox")).Text = FileName;
				Click(f, (Button)Field(d, "openSaveButton"));
			}
		}
	}

	/// <summary>
	/// Presses the button once the tick has returned, so that a window the press opens is
	/// answered by a later tick. A window is answered once each time it is shown.
	/// </summary>
	void Click(Form f, Button b)
	{
		seen.Remove(f);
		answered.Add(f);
		f.BeginInvoke((MethodInvoker)b.PerformClick);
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
