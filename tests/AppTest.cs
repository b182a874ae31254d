using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as the example does, with its own stored preferences, and reads what it prints.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected AppTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "jade-test-" + Guid.NewGuid());
        Application.platform = RuntimePlatform.Android;
        Console.SetOut(output);
    }

    protected void Start(bool registered = true)
    {
        if (registered)
        {
            PlayerPrefs.SetInt("registered", 1);
        }
        Example.Build();
        Example.Frame();
    }

    /// <summary>
    /// Carries out each line as the example does, with a frame after each.
    /// </summary>
    protected string Act(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Example.Act(line);
            Example.Frame();
        }
        return output.ToString();
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected static string Answer(string qid)
    {
        return SentenceSelector.DataManager.GetFAQList().faqs.Find(f => f.QID == qid).Answer;
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
}
