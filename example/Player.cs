/*
 * Builds a Menu scene and a Game scene in code and plays them from text commands read one per
 * line. The static constructor registers both builders with SceneManager, and Play loads the Menu
 * before reading any input. Each builder clears and then refills the shared buttons and texts
 * tables. Run uses those tables to dispatch clicks, and Show uses them to print labels. Commands
 * that act (click, mouse, press) then advance one frame, wait advances as many frames as its
 * seconds cover, and show only prints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the Menu and Game scenes as Unity would load them, and plays them from typed commands
/// </summary>
public static class Player
{
    /// <summary>
    /// Button names mapped to their handlers; registering a name twice keeps the last handler, and
    /// each builder clears the table so only the current scene's buttons remain.
    /// </summary>
    private static readonly Dictionary<string, Action> buttons = new(); // Buttons of the scene
    /// <summary>
    /// Label names in creation order, which is the order Show prints them in.
    /// </summary>
    private static readonly List<string> texts = new(); // Texts of the scene

    /// <summary>
    /// Runs before Player is first used, so both scenes are registered before Main asks for the
    /// Menu.
    /// </summary>
    static Player()
    {
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Game", BuildGame);
    }

    public static void Main()
    {
        // Saved values are read from this file if it exists, and every later change is written
        // back to it.
        PlayerPrefs.UseFile("playerprefs.txt");
        Play(Console.In);
    }

    /// <summary>
    /// Load the Menu, then run each command until the input ends or Quit is clicked
    /// </summary>
    public static void Play(TextReader input)
    {
        SceneManager.LoadScene("Menu");
        Engine.Frame(); // Loads it
        Engine.Frame(); // Starts it
        string line;
        // The quit flag is checked before the next line is read, so clicking Quit stops the loop
        // without consuming more input.
        while (!Application.quitCalled && (line = input.ReadLine()) != null)
            Console.Write(Run(line));
    }

    /// <summary>
    /// Run one command; returns what it prints
    /// </summary>
    public static string Run(string command)
    {
        // A blank line yields no words and a missing argument leaves words too short; either way
        // the index throws and the catch below reports an unknown command.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "click":
                    // The button must be registered and its object live, so Buy reports missing
                    // whenever its parent panel is inactive.
                    if (!buttons.ContainsKey(words[1]) || !GameObject.Find(words[1]))
                        return "There is no button " + words[1] + "\n";
                    buttons[words[1]]();
                    break;
                case "mouse":
                    // The mouse point persists until the next mouse command, and every frame tests
                    // it against enabled boxes for OnMouseOver.
                    Input.mousePoint = new Vector2(Number(words[1]), Number(words[2]));
                    break;
                case "press":
                    // The engine clears the axes at the end of each frame, so a press lasts only
                    // for the frame that follows.
                    Input.SetAxis(words[1], 1);
                    break;
                case "wait":
                    // With 0.02 seconds per frame, "wait 1" runs 50 frames; zero or negative
                    // seconds run none.
                    for (int frames = (int)Math.Round(Number(words[1]) / Engine.deltaTime); frames > 0; frames--)
                        Engine.Frame();
                    // Returns here so wait does not add the single trailing frame.
                    return "";
                case "show":
                    return Show();
                default:
                    return "Unknown command: " + command + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return "Unknown command: " + command + "\n";
        }
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any machine locale.
    /// </summary>
    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// The screen as text: the active texts, then the creators, pipes and things
    /// </summary>
    private static string Show()
    {
        StringBuilder screen = new();
        foreach (string name in texts)
            if (GameObject.Find(name) is GameObject text)
                screen.AppendLine(name + ": " + text.GetComponent<Text>().text);
        // The creator prefab is kept out of the scene, so only instantiated creators are listed,
        // with their Start and End children snapped to cells.
        foreach (CreatorScript creator in GameObject.FindGameObjectsWithTag("Creators").Select(go => go.GetComponent<CreatorScript>()))
            screen.AppendLine("Creator: start " + Cell(creator.start) + " end " + Cell(creator.end));
        // Only live PlayerPipes objects are listed, so prefabs and the grid's enter pipes are
        // skipped; a corner prints its own direction and then its halves', giving NONE LEFT DOWN.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("PlayerPipes"))
            screen.AppendLine((go.GetComponent<PipeScript>().placed ? "Pipe " : "Picked pipe ") + Cell(go) + " "
                + string.Join(" ", go.GetComponentsInChildren<PipeScript>().Select(p => p.direction)));
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Thing"))
            screen.AppendLine(FormattableString.Invariant($"Thing ({go.transform.position.x:0.00}, {go.transform.position.y:0.00})"));
        return screen.ToString();
    }

    /// <summary>
    /// Rounds to the nearest grid cell; a position of (2.4, -0.6) prints "(2, -1)".
    /// </summary>
    private static string Cell(GameObject go) => "(" + Math.Round(go.transform.position.x) + ", " + Math.Round(go.transform.position.y) + ")";

    private static void BuildMenu()
    {
        buttons.Clear();
        texts.Clear();
        BonusesCalculation bonuses = Make("Bonuses").AddComponent<BonusesCalculation>(); // First: the bonus shop reads its map on Start
        Text moneyText = Label("Money");
        // The money manager lives on its own label's object and writes to that text.
        MoneyManagerScript money = moneyText.gameObject.AddComponent<MoneyManagerScript>();
        money.moneyText = moneyText;

        GameObject timePanel = Make("TimePanel");
        BuyBonusScript timeBonus = timePanel.AddComponent<BuyBonusScript>();
        timeBonus.bonusName = "Time";
        timeBonus.costText = Label("TimeCost", timePanel);
        timeBonus.levelText = Label("TimeLevel", timePanel);
        timeBonus.powerText = Label("TimePower", timePanel);
        timeBonus.bonusValues = bonuses;
        timeBonus.moneyManager = money;
        Button("Buy", timeBonus.onBuy, timePanel);
        GameObject emptyPanel = Make("EmptyPanel");
        // This panel starts inactive, so it and anything under it is hidden from Find and Show
        // until it is switched on.
        emptyPanel.SetActive(false);

        ButtonScript menu = Make("Buttons").AddComponent<ButtonScript>();
        menu.shopList = new[] { timePanel, emptyPanel };
        Button("Play", menu.PlayButton);
        Button("Quit", menu.QuitButton);
        Button("ShopPrev", menu.ShopPrevButton);
        Button("ShopNext", menu.ShopNextButton);
        Make("ResetPlayerPref").AddComponent<ResetPlayerPrefScript>();
    }

    private static void BuildGame()
    {
        buttons.Clear();
        texts.Clear();
        ScoreManagerScript score = Make("ScoreManager").AddComponent<ScoreManagerScript>();
        score.scoreText = Label("Score");
        PipeManager pipeManager = Make("PipeManager").AddComponent<PipeManager>();
        BonusesCalculation bonuses = Make("Bonuses").AddComponent<BonusesCalculation>();

        GameObject thing = Make("Thing", "Thing");
        // At drag 10 the engine scales velocity by 1/(1 + 10 × 0.02) each frame, so it drops to
        // about 83% per frame.
        thing.AddComponent<Rigidbody2D>().drag = 10;
        Box(thing, 0.2f, 0.2f);
        // Prefabs and their children are not live, so this template gets no messages and is never
        // found; only its clones act.
        thing.isPrefab = true;
        GameObject creatorPrefab = Make("Creator", "Creators");
        CreatorScript creatorScript = creatorPrefab.AddComponent<CreatorScript>();
        creatorScript.spawnTime = 0.5f;
        creatorScript.thingPrefab = thing;
        // Start and End are children, so they move and turn with each cloned creator.
        creatorScript.start = Make("Start", parent: creatorPrefab);
        creatorScript.end = Make("End", parent: creatorPrefab);
        creatorScript.end.AddComponent<ArrivalScript>();
        Box(creatorScript.end);
        creatorPrefab.isPrefab = true;

        CreatorsManager creators = Make("CreatorsManager").AddComponent<CreatorsManager>();
        creators.spawnPrefab = creatorPrefab;
        creators.timeLeftText = Label("TimeLeft");
        creators.bonusCalc = bonuses;
        creators.scoreManager = score;
        Button("Play", creators.RunWaves);

        // Cells sit at integers 0 to 4 with 1×1 boxes, so neighbours only touch; Overlaps uses a
        // strict comparison, so touching boxes do not count as overlapping.
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 5; y++)
            {
                PlaceHolderScript placeHolder = Make("PlaceHolder", "PlaceHolder", x, y).AddComponent<PlaceHolderScript>();
                Box(placeHolder.gameObject);
                placeHolder.creatorManager = creators;
                placeHolder.gameManager = pipeManager;
            }
        // Enter pipes sit one cell outside each edge, at -1 and 5, facing inward.
        for (int i = 0; i < 5; i++)
        {
            EnterPipe("EnterPipeLeft", -1, i, PipeScript.DIRECTION.RIGHT);
            EnterPipe("EnterPipeRight", 5, i, PipeScript.DIRECTION.LEFT);
            EnterPipe("EnterPipeTop", i, 5, PipeScript.DIRECTION.DOWN);
            EnterPipe("EnterPipeDown", i, -1, PipeScript.DIRECTION.TOP);
        }
        GameObject clickLimit = Make("ClickLimit", x: 6, y: 2); // A strip right of the grid
        // Centred at (6, 2), the 1×7 box spans y from -1.5 to 5.5, which covers the grid's height
        // plus the enter pipe rows.
        Box(clickLimit, 1, 7);
        clickLimit.AddComponent<ClickLimitScript>().gameManager = pipeManager;

        GameObject straight = Make("Straight", "PlayerPipes");
        Pipe(straight, PipeScript.DIRECTION.LEFT, Box(straight));
        straight.isPrefab = true;
        GameObject corner = Make("Corner", "PlayerPipes");
        // The corner has no box of its own; its two half-width halves, offset by ±0.25, cover the
        // cell between them.
        Pipe(corner, PipeScript.DIRECTION.NONE).hasChildren = true;
        GameObject half = Make("RightHalf", parent: corner);
        Pipe(half, PipeScript.DIRECTION.LEFT, Box(half, 0.5f, 1, 0.25f)).hasParent = true;
        half = Make("LeftHalf", parent: corner);
        Pipe(half, PipeScript.DIRECTION.DOWN, Box(half, 0.5f, 1, -0.25f)).hasParent = true;
        corner.isPrefab = true;
        Button("Straight", () => pipeManager.selectPipe(straight));
        Button("Corner", () => pipeManager.selectPipe(corner));
    }

    private static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, GameObject parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag };
        // The parent is set before the position, so the position setter converts these world
        // coordinates into the parent's local space.
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    private static Text Label(string name, GameObject parent = null)
    {
        // Show and click look objects up by name, so a duplicate name would resolve to the
        // earliest live object.
        texts.Add(name);
        return Make(name, parent: parent).AddComponent<Text>();
    }

    private static void Button(string name, Action onClick, GameObject parent = null)
    {
        // The bare object only gives click something to find; it has no components of its own.
        Make(name, parent: parent);
        buttons[name] = onClick;
    }

    private static BoxCollider2D Box(GameObject go, float width = 1, float height = 1, float offsetX = 0)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offsetX, 0);
        return box;
    }

    /// <summary>
    /// A pipe pushing things in this direction, its colliders off until it is placed
    /// </summary>
    private static PipeScript Pipe(GameObject go, PipeScript.DIRECTION direction, params BoxCollider2D[] colliders)
    {
        PipeScript pipe = go.AddComponent<PipeScript>();
        pipe.direction = direction;
        pipe.speed = 20;
        // The given colliders are stored on the pipe and disabled here.
        pipe.colliders = colliders;
        foreach (BoxCollider2D box in colliders)
            box.enabled = false;
        return pipe;
    }

    /// <summary>
    /// A pipe round the grid, placed, pushing into it
    /// </summary>
    private static void EnterPipe(string tag, int x, int y, PipeScript.DIRECTION direction)
    {
        GameObject go = Make(tag, tag, x, y);
        Pipe(go, direction, Box(go)).placed = true;
    }
}
