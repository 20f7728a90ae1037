using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}

/// <summary>
/// Drives the scripts through example/Game's commands against a bug server of its own (the
/// ports are fixed, so one test at a time: each test class joins the "Game" collection).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly BugServer server = new BugServer();

    static GameTest()
    {
        Environment.SetEnvironmentVariable("BUG_SERVER", "127.0.0.1");
    }

    protected GameTest()
    {
        server.Start();
        BugEditorConfig config = BugEditorConfig.config;
        config.defaultAcceptResponsible = config.defaultFixResponsible = config.defaultResolutionResponsible = ProjectFixer.Any;
    }

    public void Dispose()
    {
        if (GameHost.overview)
            UnityEngine.Object.Destroy(GameHost.overview);
        server.Stop();
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    protected static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                GameHost.Execute(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static IReadOnlyList<string> Screen
    {
        get { return Host.screen; }
    }

    /// <summary>The ids of the overview's rows, in order.</summary>
    protected static List<int> Rows()
    {
        List<int> rows = new List<int>();
        foreach (string line in Screen)
            if (line.StartsWith("label: ") && int.TryParse(line.Substring(7), out int id))
                rows.Add(id);
        return rows;
    }

    /// <summary>Reports a bug and waits until the server has stored it.</summary>
    protected void Report(string description, params string[] attachments)
    {
        int count = server.Bugs().Count;
        Assert.Contains("report closed: True", Run("report Level1 " + string.Join(" ", attachments), "type 1 me@example.com",
                                                   "type 2 " + description, "click Send Bugreport"));
        Assert.True(SpinWait.SpinUntil(() => server.Bugs().Count > count, 5000));
    }

    /// <summary>
    /// The bugs once the server has handled what the game sent: a request that waits for its
    /// answer is handled after every editor connection made before it.
    /// </summary>
    protected List<Bug> Bugs()
    {
        using (TcpClient client = ServerConnection.EditorConnection())
        {
            new BinaryWriter(client.GetStream()).Write("Open-Bugs");
            new BinaryReader(client.GetStream()).ReadString();
        }
        return server.Bugs();
    }

    protected Bug Stored(int id)
    {
        return Bugs().Single(b => b.id == id);
    }

    protected void Seed(int id, BugState state, string fixer = "")
    {
        Stored(id).state = state;
        Stored(id).fix_responsible = fixer;
    }
}
