// Stand-in game server: see the README.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("GameServer: not written yet; see the README.");
        return 0;
    }
}
