using System;
using System.Linq;
using System.Threading;

// Two users at once: two runs on two threads, each in its own application domain, unloaded once both are over.
// Their lobby lines start together, once both are in the lobby, so that their waits count from the same moment.
public sealed partial class StartRun
{
	public sealed partial class Settings
	{
		public Meeting Together;
	}

	public sealed class Meeting : MarshalByRefObject
	{
		readonly Barrier barrier;

		public Meeting(int runs) { barrier = new Barrier(runs); }

		public void Arrive() { barrier.SignalAndWait(TimeSpan.FromMinutes(3)); }
	}

	partial void Meet(Settings s)
	{
		if (s.Together != null)
			s.Together.Arrive();
	}

	public static Result[] Together(params Settings[] settings)
	{
		Meeting meeting = new Meeting(settings.Length);
		foreach (Settings s in settings)
			s.Together = meeting;
		AppDomain[] domains = settings.Select(s => Domain("start run " + s.Vid)).ToArray();
		Result[] results = new Result[settings.Length];
		try
		{
			Thread[] threads = Enumerable.Range(0, settings.Length).Select(i => new Thread(() =>
			{
				try
				{
					results[i] = In(domains[i]).Run(settings[i]);
				}
				catch (Exception e)
				{
					results[i] = new Result { Log = e.ToString() };
					results[i].Exceptions.Add(e.Message);
				}
			})).ToArray();
			foreach (Thread t in threads)
				t.Start();
			foreach (Thread t in threads)
				t.Join();
		}
		finally
		{
			foreach (AppDomain domain in domains)
				Unload(domain);
		}
		return results;
	}
}
