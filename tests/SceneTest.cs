using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets its own saved settings and reads what the scene printed.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// The real console is kept so Dispose can put it back.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter printed = new StringWriter();

    /// <summary>
    /// PlayerPrefs.path and Console.Out are process-wide. For that reason each test gets a fresh
    /// temp file and tests never run in parallel.
    /// </summary>
    protected SceneTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Console.SetOut(this.printed);
    }

    public void Dispose()
    {
        Console.SetOut(this.console);
        File.Delete(PlayerPrefs.path);
    }

    protected string Printed
    {
        get { return this.printed.ToString(); }
    }

    protected static void Run(params string[] lines)
    {
        Array.ForEach(lines, line => Host.Execute(line));
    }

    protected static string Text(string name)
    {
        return Scene.Find(name).GetComponent<UILabel>().text;
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Scene.Find(name).GetComponent<T>();
    }
}
