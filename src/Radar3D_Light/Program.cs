/*
 * Runs the message loop on the main window until that window closes.
 */
using System;
using System.Windows.Forms;

namespace Radar3D_Light
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
