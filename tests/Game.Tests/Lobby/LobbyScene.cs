using System;
using System.IO;

// What the lobby tests take from the data folder.
public static class LobbyScene
{
	public static string DataDir()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
		{
			string data = Path.Combine(d.FullName, "data");
			if (Directory.Exists(Path.Combine(data, "tdb")) && Directory.Exists(Path.Combine(data, "AssetBundle")))
				return data;
		}
		throw new DirectoryNotFoundException("data/ not found above " + AppDomain.CurrentDomain.BaseDirectory);
	}
}
