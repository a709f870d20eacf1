/*
 * Builds a set of GameObjects wired as the game would have them (menu, board and tutorial), then
 * drives them with Engine.Frame for 600 frames while acting as the player. Build makes the menu
 * first, then the board hidden, with its grid, lives, begin effect and three merge clips, then a
 * tutorial under a canvas scaled by 2. Play prints the top and base tips whenever they change. It
 * presses one chosen button a single time once that button is active, and until then taps the
 * finger whenever the finger shows. Main reads "skip" from the arguments and finally prints
 * whether the board or the menu page is left showing.
 */
using System;
using System.Linq;
using GameClient;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start, in the host's place: builds what the Unity scene would hold, runs the frame loop and
/// plays as a player, printing each new tip, the board after each cycle and the page left showing.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var scene = Build();
        Play(scene.tutorial, scene.board, args.Contains("skip"));
        Console.WriteLine("page: " + (scene.board.gameObject.activeSelf ? "board" : "menu"));
    }

    /// <summary>The menu, the game page hidden until Show, and the tutorial under a canvas root scaled by 2.</summary>
    public static (Tutorial tutorial, GameBoard board) Build()
    {
        // Engine.Frame wakes behaviours in the order they were added, so the menu's Awake runs
        // before the board's and the tutorial's in the first frame.
        Make<ModMenu>("Menu");
        GameBoard board = Make<GameBoard>("GameBoard");
        // Hidden so the menu shows first; GameBoard.Show pushes the board on the menu stack, which
        // activates it.
        board.gameObject.SetActive(false);
        board.Gird = Make<Gird>("Gird");
        board.Life = Make<Life>("Life");
        board.Effect = Make<Effect>("Effect");
        // Effect subscribes to this Gird's afterBeginGame in its Awake, so Gird must be set before
        // the first frame runs.
        board.Effect.Gird = board.Gird;
        board.Effect.BeginEffect = new GameObject("BeginEffect");
        board.Effect.BeginEffect.SetActive(false);
        Voice voice = board.gameObject.AddComponent<Voice>();
        voice.Gird = board.Gird;
        voice.GameBoard = board;
        voice.mergeVoice = new[] { "merge1", "merge2", "merge3" }.Select(name => new AudioClip { name = name }).ToArray();

        RectTransform canvas = Make<RectTransform>("Canvas");
        canvas.localScale = new Vector3(2, 2, 2);
        canvas.sizeDelta = new Vector2(720, 1280);
        Tutorial tutorial = Make<Tutorial>("Tutorial");
        // Finger.FullScreen reads the root's sizeDelta, and both the tutorial and the finger are
        // parented here, so their root is this canvas.
        tutorial.transform.parent = canvas;
        tutorial.BaseTip = Make<Text>("BaseTip");
        tutorial.TopTip = Make<Text>("TopTip");
        tutorial.SkipButton = Make<Button>("SkipButton");
        tutorial.BackButton = Make<Button>("BackButton");
        tutorial.Block = new GameObject("Block");
        tutorial.Mask = Make<QuadMask>("Mask");
        tutorial.Finger = Make<Finger>("Finger");
        tutorial.Finger.transform.parent = canvas;
        tutorial.Logo = new GameObject("Logo");
        RectTransform maskPosition = Make<RectTransform>("MaskPosition");
        maskPosition.position = new Vector3(200, 200, 0);
        maskPosition.sizeDelta = new Vector2(500, 500);
        tutorial.MaskPosition = maskPosition.gameObject;
        tutorial.TipFrame = Make<Image>("TipFrame").gameObject;
        tutorial.StartGameFirst = new GameObject("StartGameFirst");
        tutorial.StartGameFirst.SetActive(false);
        return (tutorial, board);
    }

    /// <summary>A bounded frame loop: taps the finger when it shows, and presses Skip if asked, else StartGameFirst or Back.</summary>
    public static void Play(Tutorial tutorial, GameBoard board, bool skip)
    {
        // Prints after each cycle with the rows reversed, so the top row comes first because
        // cells[0] is the bottom row.
        board.Gird.cycleEnd += cycle => Console.WriteLine("cycle " + cycle + ": life " + board.Life.Value + ", score "
            + board.Score + string.Concat(board.Gird.cells.Reverse().Select(row => "\n  " + string.Join(" ", row.Select(cell => cell.Value)))));
        string topTip = "";
        string baseTip = "";
        bool closed = false;
        // At the fixed 1/60 second per frame, 600 frames are ten seconds of game time.
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Frame();
            topTip = PrintTip(topTip, tutorial.TopTip.text);
            baseTip = PrintTip(baseTip, tutorial.BaseTip.text);
            // In skip mode only SkipButton is awaited; otherwise StartGameFirst wins once it is
            // active, and BackButton is the fallback.
            GameObject button = skip ? tutorial.SkipButton.gameObject
                : tutorial.StartGameFirst.activeSelf ? tutorial.StartGameFirst : tutorial.BackButton.gameObject;
            if (!closed && button.activeSelf)
            {
                Console.WriteLine("press " + button.name);
                // Set before the press, so for the rest of the loop frames only run and the finger
                // is never tapped again.
                closed = true;
                (skip ? tutorial.OnSkipClick : (Action)tutorial.OnBackClick)();
            }
            else if (!closed && tutorial.Finger.gameObject.activeSelf)
            {
                tutorial.OnFingerClick();
            }
        }
    }

    private static T Make<T>(string name) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        // Every GameObject here is made with a RectTransform, so Make<RectTransform> returns that
        // one instead of adding a second.
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    private static string PrintTip(string shown, string tip)
    {
        // Prints only a change to a nonempty text. Returning tip tracks the shown value even when
        // it goes empty, so the same tip showing again after an empty one prints again.
        if (tip != shown && tip != "")
        {
            Console.WriteLine("tip: " + tip);
        }
        return tip;
    }
}
