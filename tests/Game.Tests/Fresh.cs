using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body as a fresh start of the program: the game, the stand-ins, the start program
/// and this test assembly are loaded anew in their own load context, so no static state leaks
/// between runs, on a data folder of the test's own (kept across runs to restart on it).
/// </summary>
public static class Fresh
{
    private static readonly string[] OWN = { "Game", "Stubs", "Start", "Game.Tests" };

    private class Context : AssemblyLoadContext
    {
        private readonly string _Dir = Path.GetDirectoryName(typeof(Fresh).Assembly.Location);

        protected override Assembly Load(AssemblyName name)
        {
            return Array.IndexOf(OWN, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(_Dir, name.Name + ".dll")) : null;
        }
    }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Runs body (a lambda capturing nothing) in a fresh program on a new data folder.</summary>
    public static void Run(Action body)
    {
        Run(NewDataDir(), body);
    }

    /// <summary>Runs body (a lambda capturing nothing) in a fresh program on the given data folder.</summary>
    public static void Run(string dataDir, Action body)
    {
        if (body.Target != null && body.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length > 0)
        {
            throw new ArgumentException("the test body must capture nothing");
        }
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        // BinaryFormatter keeps the types it has read, by name, in a static cache of its shared
        // assembly: emptied, so that this run's ghosts and saves are read as this run's types.
        Type nameCache = typeof(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter).Assembly.GetType("System.Runtime.Serialization.Formatters.Binary.NameCache");
        ((System.Collections.IDictionary)nameCache.GetField("s_ht", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Context context = new Context();
        using (context.EnterContextualReflection())
        {
            Assembly tests = context.LoadFromAssemblyName(new AssemblyName("Game.Tests"));
            Type type = tests.GetType(body.Method.DeclaringType.FullName);
            MethodInfo method = type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object target = method.IsStatic ? null : Activator.CreateInstance(type, true);
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
