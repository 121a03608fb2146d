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
