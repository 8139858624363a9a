// Stand-in for FX Maker (effect tool kit): NcTickTimerTool, a millisecond tick counter over the real
// clock. StartTickCount sets the mark; GetElapsedTickCount returns the milliseconds since the mark and
// moves the mark to now, so repeated calls add up to the total time.
using System.Diagnostics;

public class NcTickTimerTool
{
	readonly Stopwatch clock = Stopwatch.StartNew();
	long mark;

	public void StartTickCount()
	{
		mark = clock.ElapsedMilliseconds;
	}

	public int GetElapsedTickCount()
	{
		long now = clock.ElapsedMilliseconds;
		int elapsed = (int)(now - mark);
		mark = now;
		return elapsed;
	}
}
