using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Radar3D_Light;

/// <summary>Opens the main window and reaches its handlers and controls as the program joins them.</summary>
static class App
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	public static MainForm Open()
	{
		var form = new MainForm();
		form.Show();
		Pump();
		return form;
	}

	public static void Pump()
	{
		for (int i = 0; i < 5; i++) Application.DoEvents();
	}

	public static object Call(object o, string method, params object[] args)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, Any | BindingFlags.DeclaredOnly);
			if (m == null) continue;
			if (args.Length == 0 && m.GetParameters().Length == 2) args = new object[] { null, EventArgs.Empty };
			return m.Invoke(o, args);
		}
		throw new MissingMethodException(method);
	}

	public static T Get<T>(object o, string field)
	{
		return (T)Dialogs.Field(o, field);
	}

	public static void Set(object o, string field, object value)
	{
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(o, value); return; }
		}
	}

	/// <summary>The main window with a volume read from generated 2D scans (behind the key check).</summary>
	public static MainForm Loaded(Dialogs d, int v = 5, int h = 5)
	{
		MainForm form = Open();
		Read2D(form, d, new ScanFiles { VCount = v, HCount = h }.Write(TempDir()), v, h, 5);
		d.Messages.Clear();
		return form;
	}

	public static Data3D Data(MainForm form)
	{
		return Get<Data3D>(form, "data3D");
	}

	public static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "r3d-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>File → Read 2D data, answered with the given file and dialog values.</summary>
	public static void Read2D(MainForm form, Dialogs d, string file, int v, int h, int pitch, bool estimate = false)
	{
		d.FileName = file;
		d.DataInfo = dlg =>
		{
			dlg.SetParam(v, h, pitch);
			if (estimate) Get<RadioButton>(dlg, "ErOption2").Checked = true;
		};
		Call(form, "MenuFileRead2D_Click");
		Pump();
	}
}
