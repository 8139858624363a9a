// Stand-in for Bugsnag (crash and error reporting): Notify sends and records nothing.
using System;

public static class Bugsnag
{
	public static void Notify(Exception exception)
	{
	}
}
