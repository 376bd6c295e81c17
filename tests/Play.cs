using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the start's own code on a fresh save folder and a fixed random seed,
/// and drives it with the start's commands. The engine's state is static, so tests run one at a time.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter screen = new StringWriter();

    protected Play()
    {
        Application.persistentDataPath = folder;
        UnityEngine.Random.Seed(1);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>Boots the start: scene 0, then the board scene after its first second.</summary>
    protected void Boot()
    {
        Start.Boot();
    }

    /// <summary>Runs the start's commands, one a line, and returns what they printed.</summary>
    protected string Do(params string[] lines)
    {
        screen.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Start.Execute(line, screen);
        }
        return screen.ToString();
    }

    protected static BoardManager Board => GameObject.Find("Board").GetComponent<BoardManager>();

    /// <summary>Picks Jack, enters the dungeon and waits until the first stage is dealt.</summary>
    protected void EnterWithJack()
    {
        Do("click Jack", "wait 1", "click EnterButton", "wait 5");
    }
}
