/*
 * Entry point: sends logged errors and warnings to standard error, runs Setup.Install, then shows
 * FormMain with the command-line arguments until that form closes.
 */
using System;
using System.Windows.Forms;
using Fenriria.Lib.Common;
using WelreMex.Common;
using WelreMex.UI;

namespace WelreMex
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Errors of worker threads reach the console's error stream instead of vanishing.
			Log.OnHandleException = (sender, ex, prefix) => Console.Error.WriteLine(prefix + ex);
			Log.OnError = (sender, text) => Console.Error.WriteLine(text);
			Log.OnWarning = (sender, text) => Console.Error.WriteLine(text);

			Setup.Install();
			Application.EnableVisualStyles();
			// Must run before the first window is created, or Windows Forms throws
			// InvalidOperationException.
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain(args));
		}
	}
}
