// Stand-in for Bugsnag (crash and error reporting): Notify sends nothing; it writes the report to the log.
using System;

public static class Bugsnag
{
	public static void Notify(Exception exception)
	{
		Console.Out.WriteLine("[Bugsnag] " + (exception == null ? "null" : exception.GetType().Name + ": " + exception.Message));
	}
}
