using System;
using System.IO;

/// <summary>Drives the program as a player does: typed commands to the host's frame loop.</summary>
public static class Play
{
    /// <summary>Starts the program and runs the commands, one per line; gives what it printed.</summary>
    public static string Start(string commands)
    {
        StringWriter output = new StringWriter();
        Host.Run(new StringReader(commands), output);
        return output.ToString();
    }

    /// <summary>Runs more commands on the program already started; gives what they printed.</summary>
    public static string Do(string commands)
    {
        StringWriter output = new StringWriter();
        foreach (string line in commands.Split('\n'))
        {
            string[] words = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                Host.Command(words, output);
            }
        }
        return output.ToString();
    }
}

/// <summary>Runs typed commands as Play does, giving what they printed with the log (standard output) among it.</summary>
public static class Logged
{
    public static string Start(string commands)
    {
        return Capture(() => Play.Start(commands));
    }

    public static string Do(string commands)
    {
        return Capture(() => Play.Do(commands));
    }

    private static string Capture(Func<string> run)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            log.Write(run());
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>A data folder whose first launch (the splash's first-launch flag) is spent: Play then goes to the menu.</summary>
    public static string LaunchedDataDir()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () => Play.Start("wait 3"));
        return dir;
    }

    /// <summary>A data folder whose first launch played the tutorial race to its results: a profile with progress.</summary>
    public static string PlayedDataDir()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () => Play.Start(PLAY + TUTORIAL_RACE));
        return dir;
    }

    /// <summary>From the car select (the agent's ad offer, if it shows, declined): the race, after its countdown.</summary>
    public static void Race()
    {
        if (ScreenManager.GetInstance().GetCurrentScreenId() == ScreenPrefabs.ID_AGENT_OFFER)
        {
            Play.Do("key Escape\nwait 1");
        }
        Play.Do("tap HandleNextClicked\nwait 3.5");
    }

    /// <summary>Play on the splash: a first launch goes to the tutorial's car select, a later one to the main menu.</summary>
    public const string PLAY = "wait 3\ntap onPlayPressed\nwait 5\n";

    /// <summary>
    /// From the tutorial's car select: the race, its prompts closing themselves but the last (the boost's), closed
    /// without boosting, to the results.
    /// </summary>
    public const string TUTORIAL_RACE = "tap HandleNextClicked\nwait 30\ntap HandleCloseScreen\nwait 10\n";
}
