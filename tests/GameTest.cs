using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host, with a PlayerPrefs file of its own, and reads what it prints.</summary>
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();
    protected readonly string PrefsFile = Path.GetTempFileName();

    protected void Launch(string prefs = "PlayerModel_PlayTimes=1")
    {
        File.WriteAllText(PrefsFile, prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        Console.SetOut(output);
        Host.Start();
    }

    /// <summary>All that was printed since the test began.</summary>
    protected string Printed => output.ToString();

    /// <summary>What the commands print.</summary>
    protected string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var command in commands) Host.Execute(command);
        return output.ToString().Substring(from);
    }

    protected static RectangleManager Board => GameRoot.Instance._RectangleManager;

    protected static Rectangle Falling => Board._RectangleList.LastOrDefault(r => !r._IsSettleDown);

    protected void StartRound()
    {
        Run("tap Start", "wait 0.8");
        WaitForBlock();
    }

    /// <summary>Waits until the next block falls, or 5 s.</summary>
    protected void WaitForBlock()
    {
        for (int i = 0; i < 50 && Falling == null; i++) Run("wait 0.1");
    }

    /// <summary>Gives the falling block the number, steers it into the column, drops it and waits for the next.</summary>
    protected void Drop(int column, int number)
    {
        Falling._Number = number;
        if (Falling._Column != column) Run("tap Column" + column);
        Run("tap Column" + column);
        WaitForBlock();
    }
}
