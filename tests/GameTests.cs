/*
 * xUnit tests that drive the example scene and the board through the static frame loop, then check
 * what is printed and saved. The constructor deletes the prefs file and captures Console output,
 * so the assertions compare printed tips, stats, sounds and cycle summaries. The tutorial tests
 * run Program.Play. The board tests use Show, which destroys the tutorial and runs one frame so
 * the Awake methods subscribe and register. Show then starts a game on the fixed Cells with a
 * given life and queues eight drop numbers so that refills are predictable.
 */
using System;
using System.IO;
using GameClient;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using XPlugin.Security;
using XUI;
using Xunit;

/// <summary>One class, as the engine stand-in is static.</summary>
public class GameTests
{
    /// <summary>A tap on [0][2] merges into it, then three times into [0][0].</summary>
    private static readonly int[][] Cells =
    {
        new[] { 2, 2, 1, 1, 2 },
        new[] { 3, 3, 4, 2, 3 },
        new[] { 1, 4, 5, 3, 4 },
        new[] { 2, 5, 3, 4, 5 },
        new[] { 3, 2, 1, 5, 6 }
    };
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Each test starts with no saved prefs, so GetBool(IS_TUTORIAL) gives false unless the
        // test sets it.
        File.Delete("PlayerPrefs.json");
        // xUnit makes a new instance for each test, so each test reads only its own log.
        Console.SetOut(log);
    }

    [Fact]
    public void FirstRunPlaysTheTutorialThroughAndStaysOnTheSavedBoard()
    {
        string text = Play(false);
        Assert.Contains("stat 进入新手引导", text);
        Assert.Contains("cycle 2: life 4, score 3\n  5 1 3 4 3\n  4 5 4 2 2\n  3 1 3 6 5", text);
        Assert.Contains("press StartGameFirst\nstat 通过新手引导", text);
        Assert.True(PlayerPrefsAES.GetBool(Defines.IS_TUTORIAL));
        Assert.True(GameBoard.Ins.gameObject.activeSelf);
        Assert.False(GameBoard.Ins.Effect.BeginEffect.activeSelf);
        Assert.Equal(GameBoard.Ins.Score, (int)JObject.Parse(Pref(Defines.Recover))["score"]);
    }

    [Fact]
    public void ReplayedTutorialEndsOnBackToTheMenu()
    {
        PlayerPrefsAES.SetBool(Defines.IS_TUTORIAL, true);
        string text = Play(false);
        Assert.DoesNotContain("stat", text);
        Assert.Contains("press BackButton", text);
        Assert.True(UIMod<ModMenu>.Ins.gameObject.activeSelf);
        Assert.Equal("", Pref(Defines.Recover));
    }

    [Fact]
    public void SkipClosesTheTutorialToTheMenu()
    {
        string text = Play(true);
        Assert.Contains("press SkipButton\nstat 跳过新手引导", text);
        Assert.DoesNotContain("tip:", text);
        Assert.True(PlayerPrefsAES.GetBool(Defines.IS_TUTORIAL));
        Assert.True(UIMod<ModMenu>.Ins.gameObject.activeSelf);
        Assert.Equal("", Pref(Defines.Recover));
    }

    [Fact]
    public void MergeSoundsFollowTheComboAndStayOnTheLastClip()
    {
        Show(Life.Max).Gird.cells[0][2].OnClick();
        Frames();
        Assert.Equal("sound merge1\nsound merge2\nsound merge3\nsound merge3\n", log.ToString());
    }

    [Fact]
    public void TheCycleThatLeavesNoLifeEndsTheGameAndTapsStop()
    {
        Cell cell = Show(1).Gird.cells[4][0];
        cell.OnClick();
        // [4][0] holds 3 beside two 2s, so no group forms. Its cycle ends within StartCoroutine's
        // first step, and life 1 minus the tap is 0, which ends the game without a frame.
        Assert.Equal("sound Audio/gameover\n", log.ToString());
        cell.OnClick();
        // Life is 0, so Tap returns early and the value stays at 3 + 1 = 4.
        Assert.Equal(4, cell.Value);
    }

    [Fact]
    public void MergesFallAndDropInOrderAndTheGameIsSaved()
    {
        GameBoard board = Show(Life.Max);
        board.Gird.cells[0][2].OnClick();
        Frames();
        // The tap costs one life and each of the four merges gives one back: 5 − 1 + 4 = 8, capped
        // at Life.Max.
        Assert.Equal(Life.Max, board.Life.Value);
        board.Gird.cells[0][1].OnClick();
        Assert.Equal("{\"cells\":[[6,3,3,1,2],[1,4,1,2,3],[2,6,5,3,4],[3,1,2,4,5],[5,3,4,5,6]],\"score\":18,\"life\":4}",
            Pref(Defines.Recover));
    }

    [Fact]
    public void TapsDoNothingWhileACycleRuns()
    {
        GameBoard board = Show(Life.Max);
        board.Gird.cells[0][2].OnClick();
        board.Gird.cells[4][0].OnClick();
        // The first tap starts a cycle that waits 0.3 s before merging [0][0..2], so the second
        // tap is ignored: life goes only from 5 to 4, and [4][0] keeps its 3.
        Assert.Equal(4, board.Life.Value);
        Assert.Equal(3, board.Gird.cells[4][0].Value);
        // Lets the started cycle finish, so no coroutine is left in the engine's static running
        // list.
        Frames();
    }

    private string Play(bool skip)
    {
        var scene = Program.Build();
        Program.Play(scene.tutorial, scene.board, skip);
        return log.ToString();
    }

    private static string Pref(string key) => (string)JObject.Parse(File.ReadAllText("PlayerPrefs.json"))[key];

    private static void Frames()
    {
        // 300 frames at 1/60 s are five seconds, more than four merges of 0.3 s each need.
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Frame();
        }
    }

    /// <summary>The example's scene without its tutorial, showing Cells.</summary>
    private static GameBoard Show(int life)
    {
        var scene = Program.Build();
        UnityEngine.Object.Destroy(scene.tutorial.gameObject);
        Engine.Frame();
        GameBoard.Show(new XPlugin.Data.Json.JObject { ["cells"] = JToken.FromObject(Cells), ["score"] = 0, ["life"] = life });
        // Refills take numbers from this queue first, column 0 to 4 and bottom to top, and only
        // then random ones.
        Array.ForEach(new[] { 5, 4, 6, 5, 1, 2, 3, 4 }, scene.board.Gird.dropQueue.Enqueue);
        return scene.board;
    }
}
