using System;

/// <summary>
/// Version of this client build. The view version is shown on the title and account screens and
/// is compared with the version list the CDN publishes (DivergenceVersionModule); the build time
/// is shown beside it in brackets, e.g. "1.0.3(0315)".
/// </summary>
public static class ClientVersion
{
	// major.minor.patch of this build
	private const string viewVersion = "1.0.3";
	// month and day of this build
	private const string buildTime = "0315";

	public static string GetCurViewVersion()
	{
		return viewVersion;
	}

	public static string GetBuildTime()
	{
		return buildTime;
	}

	/// <summary>
	/// Compares this build with one version of the CDN list, field by field as numbers:
	/// 1 when they are the same, -1 when this build is older, 0 when this build is newer.
	/// A missing field counts as 0, so "1.0" equals "1.0.0"; a field that is not a number
	/// counts as 0 as well.
	/// </summary>
	public static int compareVersion(string version)
	{
		int[] mine = ParseVersion(viewVersion);
		int[] other = ParseVersion(version);

		int count = Math.Max(mine.Length, other.Length);
		for (int i = 0; i < count; ++i)
		{
			int a = (i < mine.Length) ? mine[i] : 0;
			int b = (i < other.Length) ? other[i] : 0;

			if (a < b)
				return -1;
			if (a > b)
				return 0;
		}

		return 1;
	}

	private static int[] ParseVersion(string version)
	{
		if (string.IsNullOrEmpty(version))
			return new int[0];

		string[] fields = version.Trim().Split('.');
		int[] numbers = new int[fields.Length];
		for (int i = 0; i < fields.Length; ++i)
		{
			int value;
			numbers[i] = int.TryParse(fields[i].Trim(), out value) ? value : 0;
		}
		return numbers;
	}
}
