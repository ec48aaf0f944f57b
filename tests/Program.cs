/*
 * Runs the xUnit console runner in-process on an STA main thread, one test at a time, and exits
 * with its code.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		int rc = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
		Environment.Exit(rc);
		return rc;
	}
}
