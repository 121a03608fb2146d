using System;

/// <summary>
/// Starts the game: registers the scenes, loads the first one and runs the frame loop on the
/// typed commands read from standard input (see Host).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Run(Console.In, Console.Out);
        return 0;
    }
}
