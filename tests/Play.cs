using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static and shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new run of the example for each test, played through its typed commands.</summary>
public abstract class Play
{
    private readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Console.SetOut(output);
        Program.Start();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Do(params string[] lines)
    {
        var start = output.GetStringBuilder().Length;
        foreach (var line in lines)
        {
            Program.Do(line);
        }
        return output.ToString().Substring(start);
    }

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<Text>(name).text;

    protected static bool On(string name) => Get<Button>(name).interactable;

    protected static float X(string name) => GameObject.Find(name).transform.position.x;
}
