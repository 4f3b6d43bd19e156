/*
 * Drives the game through the console player with the same text commands a person would type,
 * against the engine's static state, and checks scenes, texts, saved values and the moving
 * objects. Each test starts from Start or Game, which clear the saved values and load the Menu, so
 * no test leans on another's state. A command must return an empty string to pass; BuildPaths
 * turns the creators' start and end cells into a grid of straight pipes placed by mouse and key
 * commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DIRECTION = PipeScript.DIRECTION;

[assembly: CollectionBehavior(DisableTestParallelization = true)] // The engine's state is static

/// <summary>
/// Plays the game as the console player builds it, with the player's commands
/// </summary>
public class GameTests
{
    /// <summary>
    /// Start the player on the Menu with these saved values
    /// </summary>
    private static void Start(float money = 0, int timeLevel = 0)
    {
        // Clearing first keeps values saved by an earlier test from reaching this one; each Set
        // also writes the prefs file when one is in use.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("Money", money);
        PlayerPrefs.SetInt("Time", timeLevel);
        // The empty reader gives the player no commands; the tests send each one afterwards
        // through Player.Run.
        Player.Play(new StringReader(""));
    }

    private static void Game(float money = 0, int timeLevel = 0)
    {
        Start(money, timeLevel);
        Run("click Play", "wait 0.2");
    }

    private static void Run(params string[] commands)
    {
        // Player.Run returns text only when a command cannot be carried out, so any message fails
        // the test here.
        foreach (string command in commands)
            Assert.Equal("", Player.Run(command));
    }

    private static void Until(Func<bool> done)
    {
        // Each step waits 0.02 s, the engine's frame time; 5000 steps cap the wait at 100 s of
        // game time, and a condition that never holds is caught by the asserts that follow.
        for (int frame = 0; frame < 5000 && !done(); frame++)
            Run("wait 0.02");
    }

    /// <summary>
    /// GameObject.Find only sees live objects, so this is null for a hidden panel or an unloaded
    /// scene.
    /// </summary>
    private static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    /// <summary>
    /// Rounds the world position to grid cells; the grid runs 0 to 4 and the creators sit just
    /// outside, at -1 or 5.
    /// </summary>
    private static (int x, int y) Cell(GameObject go) => ((int)Math.Round(go.transform.position.x), (int)Math.Round(go.transform.position.y));

    private static CreatorScript[] Creators() => GameObject.FindGameObjectsWithTag("Creators").Select(c => c.GetComponent<CreatorScript>()).ToArray();

    private static PipeScript[] Pipes(bool placed) => GameObject.FindGameObjectsWithTag("PlayerPipes").Select(p => p.GetComponent<PipeScript>()).Where(p => p.placed == placed).ToArray();

    /// <summary>
    /// Place straight pipes from each creator's start to the first creator's end, but for the cell left out
    /// </summary>
    private static void BuildPaths((int, int)? leftOut = null)
    {
        Dictionary<(int x, int y), DIRECTION> pipes = new();
        var end = Cell(Creators()[0].end);
        // The last grid cell before the end; for an end at (5, 2) this gives (4, 2).
        var exit = (x: Math.Clamp(end.x, 0, 4), y: Math.Clamp(end.y, 0, 4));
        foreach (CreatorScript creator in Creators())
        {
            var at = Cell(creator.start);
            // Whether the start lies left or right of the grid decides that the path first moves
            // along x.
            bool horizontal = at.x < 0 || at.x > 4; // First along the way it comes in
            at = (Math.Clamp(at.x, 0, 4), Math.Clamp(at.y, 0, 4));
            // A later creator's path stops where it meets a cell already taken, so the paths
            // merge.
            while (at.x is >= 0 and < 5 && at.y is >= 0 and < 5 && !pipes.ContainsKey(at)) // Up to the end, or to a pipe already there
            {
                // && binds tighter than ||, so this moves along x on the exit's row or while a
                // horizontal path has not reached the exit's column. From (-1, 2) to (5, 2): cells
                // (0, 2) to (4, 2) each step right, and (4, 2) points to the end (5, 2).
                var next = at == exit ? end
                    : at.y == exit.y || horizontal && at.x != exit.x ? (at.x + Math.Sign(exit.x - at.x), at.y)
                    : (at.x, at.y + Math.Sign(exit.y - at.y));
                pipes[at] = next.Item1 != at.x ? (next.Item1 > at.x ? DIRECTION.RIGHT : DIRECTION.LEFT) : (next.Item2 > at.y ? DIRECTION.TOP : DIRECTION.DOWN);
                at = next;
            }
        }
        Run("click Straight");
        DIRECTION picked = DIRECTION.LEFT;
        // Comparing with a null leftOut keeps every cell.
        foreach (var (cell, direction) in pipes.Where(p => p.Key != leftOut))
        {
            Run($"mouse {cell.x} {cell.y}");
            // Each press Right moves the picked pipe one step further in DIRECTION's order,
            // wrapping after four; picked starts at LEFT, as a new pipe does, so LEFT to TOP takes
            // one press.
            for (; picked != direction; picked = (DIRECTION)(((int)picked + 1) % 4))
                Run("press Right", "wait 0.12");
            // The 0.22 s wait covers the 0.2 s the game waits after placing before it takes the
            // next.
            Run("press Fire1", "wait 0.22");
        }
    }

    [Fact]
    public void PlayLoadsTheGameWithACreatorAtTheEdge()
    {
        Game();
        Assert.Equal("Play (16)", Text("TimeLeft"));
        CreatorScript creator = Assert.Single(Creators());
        var (start, end) = (Cell(creator.start), Cell(creator.end));
        // Start and end are on opposite sides, one at -1 and the other at 5, in either order.
        Assert.Equal(new[] { -1, 5 }, new[] { start.x, end.x }.Order());
        Assert.Equal(start.y, end.y);
    }

    [Fact]
    public void QuitEndsThePlayer()
    {
        Start();
        Player.Play(new StringReader("click Quit\nclick Play\n"));
        Assert.True(Application.quitCalled);
        Assert.Null(GameObject.Find("ScoreManager"));
    }

    [Fact]
    public void ShopShowsOnePanelAtATimeAndWraps()
    {
        Start();
        foreach (var (button, panel) in new[] { ("ShopPrev", "EmptyPanel"), ("ShopPrev", "TimePanel"), ("ShopNext", "EmptyPanel"), ("ShopNext", "TimePanel") })
        {
            Run("click " + button);
            // Single with the bool conversion of Object checks that exactly one of the two panels
            // is live; from TimePanel the buttons wrap between the two.
            Assert.Equal(panel, new[] { "TimePanel", "EmptyPanel" }.Single(name => GameObject.Find(name)));
        }
        Run("click ShopNext");
        // The last ShopNext shows EmptyPanel, which has no Buy button.
        Assert.StartsWith("There is no button", Player.Run("click Buy"));
    }

    [Fact]
    public void BuyingTheTimeBonusSpendsItsCostWhenThereIsEnoughMoney()
    {
        Start(money: 51);
        // 51 leaves 50 after the first purchase, so the second is refused and both passes see the
        // same values.
        for (int i = 0; i < 2; i++) // The first costs 1, the second 100: too much
        {
            Run("click Buy");
            Assert.Equal(new[] { "50", "1", "100", "1" }, new[] { "Money", "TimeLevel", "TimeCost", "TimePower" }.Select(Text));
            Assert.Equal((50f, 1), (PlayerPrefs.GetFloat("Money"), PlayerPrefs.GetInt("Time")));
        }
    }

    [Fact]
    public void ResetClearsTheSavedMoneyAndLevels()
    {
        Start(money: 150, timeLevel: 2);
        Run("press Reset");
        Assert.Equal((0f, 0), (PlayerPrefs.GetFloat("Money"), PlayerPrefs.GetInt("Time")));
    }

    [Fact]
    public void BuildingMovesTurnsPlacesAndDropsThePickedPipe()
    {
        Game();
        Run("click Straight", "mouse 2 3");
        PipeScript picked = Assert.Single(Pipes(false));
        Assert.Equal((2, 3), Cell(picked.gameObject));
        Run("press Right", "wait 0.12");
        Assert.Equal(DIRECTION.TOP, picked.direction);
        Run("press Left", "wait 0.12");
        Assert.Equal(DIRECTION.LEFT, picked.direction);

        // The second press comes before the 0.2 s have passed, so only the pipe at (2, 3) is
        // placed.
        Run("press Fire1", "mouse 1 3", "press Fire1"); // Placing waits 0.2 s before the next
        Assert.Equal((2, 3), Cell(Assert.Single(Pipes(true)).gameObject));
        Run("wait 0.2", "mouse 2 3", "press Fire1", "wait 0.22"); // A taken cell
        Assert.Single(Pipes(true));
        Assert.False(GameObject.FindGameObjectsWithTag("PlaceHolder").Single(p => Cell(p) == (2, 3)).GetComponent<PlaceHolderScript>().isEmpty);

        // Column 6 lies outside the 0 to 4 grid.
        Run("mouse 6 2", "press Fire1"); // Over the click limit
        Assert.Empty(Pipes(false));
        Run("click Straight", "press Cancel");
        Assert.Empty(Pipes(false));
    }

    [Fact]
    public void TheCornerTurnsAThingFromTheRightDownward()
    {
        // Random creators: Game is loaded again until the start is at x 5.
        do
            Game();
        while (Cell(Creators()[0].start).x < 0); // Until things come from the right
        int row = Cell(Creators()[0].start).y;
        Run("click Corner", "press Right", "wait 0.12"); // Both halves turn with it
        // GetComponentsInChildren lists the pipe itself first, then its two halves.
        Assert.Equal(new[] { DIRECTION.NONE, DIRECTION.TOP, DIRECTION.LEFT }, Assert.Single(Pipes(false)).gameObject.GetComponentsInChildren<PipeScript>().Select(p => p.direction));
        Run("press Left", "wait 0.12", "mouse 4 " + row, "press Fire1", "click Play");
        Assert.All(Assert.Single(Pipes(true)).gameObject.GetComponentsInChildren<PipeScript>(), p => Assert.True(p.placed && p.colliders.All(c => c.enabled)));
        float lowest = row;
        for (int frame = 0; frame < 100; frame++)
        {
            Run("wait 0.02");
            foreach (GameObject thing in GameObject.FindGameObjectsWithTag("Thing"))
            {
                // The corner sits in column 4, so a thing that turns never reaches column 3.
                Assert.True(thing.transform.position.x > 3.5f); // Never past the corner's cell
                lowest = Math.Min(lowest, thing.transform.position.y);
            }
        }
        Assert.True(lowest < row - 0.3f);
    }

    [Fact]
    public void WinningAWaveClearsTheGridBanksTheScoreAndCountsDownTheNext()
    {
        Game();
        BuildPaths();
        Run("click Play");
        Until(() => Creators().Length == 0);
        Assert.Equal("110", Text("Score")); // 11 things, 10 each
        Assert.Empty(GameObject.FindGameObjectsWithTag("PlayerPipes"));
        Assert.All(GameObject.FindGameObjectsWithTag("PlaceHolder"), p => Assert.True(p.GetComponent<PlaceHolderScript>().isEmpty));
        Assert.Equal(110f, PlayerPrefs.GetFloat("Money"));
        Run("wait 0.2");
        Assert.Equal("Play (16)", Text("TimeLeft"));
        Assert.Single(Creators());
    }

    [Fact]
    public void LosingAThingEndsTheGameInTheMenu()
    {
        Game(money: 50);
        // Start and end share a row, so the wave's path runs along it and column 2 of that row
        // stays empty.
        BuildPaths(leftOut: (2, Cell(Creators()[0].start).y));
        Until(() => Text("TimeLeft") == "Running"); // The countdown runs out
        // Waits for the Menu to load after the lost thing, then one frame more for its texts.
        Until(() => Text("Money") != null);
        Run("wait 0.02");
        Assert.Equal("50", Text("Money"));
        Assert.Equal(50f, PlayerPrefs.GetFloat("Money"));
    }

    [Fact]
    public void WavesGoOnPastFourWithTheTimeBonus()
    {
        Game(timeLevel: 2);
        for (int wave = 1; wave <= 4; wave++)
        {
            Assert.Equal("Play (16)", Text("TimeLeft"));
            Assert.Equal(wave < 3 ? 1 : 2, Creators().Length);
            // Starts at y -1 or 5 come from above or below: none on wave 1, one on wave 2, two on
            // wave 3 and one on wave 4.
            Assert.Equal(wave switch { 1 => 0, 4 => 1, _ => wave - 1 }, Creators().Count(c => Cell(c.start).y is -1 or 5)); // Vertical ones
            BuildPaths();
            Run("click Play");
            Until(() => Creators().Length == 0);
            Run("wait 0.2");
        }
        Assert.Equal(2, Creators().Length);
        Assert.Equal("Play (18)", Text("TimeLeft"));
    }
}
