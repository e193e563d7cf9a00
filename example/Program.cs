// The Unity player's part: builds the two scenes in code, as the editor's scenes hold them, plays the commands
// typed on standard input, one a line, and after each prints one line of what the screen would show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Host of the game: each scene builder refills the static handles below, Play turns a command into
/// input or a button call plus frames, and Status reads the handles back into one line.
/// </summary>
public static class Player
{
    /// <summary>
    /// Returned for any line Play cannot act on, including a word that belongs to the other scene.
    /// </summary>
    const string Usage = "commands: run N | jump N | esc | sound | blur | background | start, info, exit (start screen) | restart, menu, resume (game)";

    // What the host holds of the scene on screen, to click its buttons and print it.
    public static int scene;
    public static Camera camera;
    public static DataManager dataManager;
    public static Toggle soundToggle;
    public static startScreen menu;
    public static DinoController dino;
    public static GeneratorScript generator;

    static void Main(string[] args)
    {
        // Two arguments are read as width and height, and int.Parse throws on anything else there;
        // any other count opens at 1920x1080.
        if (args.Length == 2) Open(int.Parse(args[0]), int.Parse(args[1]));
        else Open(1920, 1080);
        System.Console.WriteLine(Status());
        // Stops at end of input, or once Application.Quit has set Engine.quit after "exit".
        for (string line; !Engine.quit && (line = System.Console.ReadLine()) != null;)
            System.Console.WriteLine(Play(line));
    }

    /// <summary>Starts the player on a screen of that size, with the start screen loaded and its first frame run.</summary>
    public static void Open(int width, int height)
    {
        // Reset drops the old objects and the cached prefs, so each Open starts at time 0 with
        // settings read again from the prefs file.
        Engine.Reset();
        Screen.width = width;
        Screen.height = height;
        SceneManager.Register(0, BuildStartScreen);
        SceneManager.Register(1, BuildGame);
        // LoadScene only records the index; the Frame below builds the scene at its start, then
        // runs Start and Update once.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    static GameObject Make(string name, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    static Camera MakeCamera()
    {
        var g = Make("Main Camera");
        g.tag = "MainCamera";
        g.transform.position = new Vector3(0, 0, -10);
        var c = g.AddComponent<Camera>();
        // Half the view's height; its half-width is size × aspect, 5 × 1920/1080 ≈ 8.89, and a
        // size of 6.67 on a 4:3 screen gives the same 8.89.
        c.orthographicSize = 5;
        return c;
    }

    static void BuildStartScreen()
    {
        scene = 0;
        camera = MakeCamera();
        dataManager = Make("DataManager").AddComponent<DataManager>();
        var sound = Make("Sound");
        soundToggle = sound.AddComponent<Toggle>();
        soundToggle.targetGraphic = sound.AddComponent<Graphic>();
        sound.AddComponent<ToggleButton>()._toggle = soundToggle;
        menu = Make("Canvas").AddComponent<startScreen>();
        menu.maincamera = camera;
        menu.infoScreen = Make("Info");
        menu.infoScreen.SetActive(false);
    }

    static void BuildGame()
    {
        scene = 1;
        camera = MakeCamera();
        var rooms = new GameObject[3];
        var backgrounds = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Floors 20 wide at x 0, 20 and 40; a box 1 high at y -3.84 has its top at -3.34,
            // where the dino's unit box centred at -2.84 rests.
            rooms[i] = Make("Room", 20 * i, -3.84f);
            rooms[i].AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
            backgrounds[i] = Make("Background", 20 * i);
        }
        // Prefabs, kept out of play; the generator places copies of them.
        var obstacles = new GameObject[8];
        for (int i = 0; i < obstacles.Length; i++)
        {
            obstacles[i] = Make("Obstacle");
            obstacles[i].tag = "obstacle";
            obstacles[i].AddComponent<BoxCollider2D>();
            // Inactive, so physics and messages skip them; each copy Instantiate makes starts
            // active.
            obstacles[i].SetActive(false);
        }
        var player = Make("Dino", -5, -2.84f);
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>().gravityScale = 2;
        player.AddComponent<BoxCollider2D>();
        // The listener captures this local, so it keeps calling this scene's controller after the
        // static dino is replaced by a later build.
        var controller = dino = player.AddComponent<DinoController>();
        dino.forwardMovementSpeed = 5;
        dino.jumpForce = 8;
        dino.gameoverScreen = Make("Game over");
        dino.pauseScreen = Make("Pause");
        dino.scoreDisplay = Make("Score").AddComponent<Text>();
        dino.infoDisplay = Make("Info").AddComponent<Text>();
        dino.hiScoreDisplay = Make("High score").AddComponent<Text>();
        dino.jumpSound = new AudioClip { name = "jump" };
        dino.dinoBustedSound = new AudioClip { name = "busted" };
        dino.powerupSound = new AudioClip { name = "powerup" };
        // "sound" in the game flips this toggle, whose listener calls OnToggleSound.
        dino.toggleBtn = soundToggle = Make("Sound").AddComponent<Toggle>();
        soundToggle.onValueChanged.AddListener(on => controller.OnToggleSound());
        generator = player.AddComponent<GeneratorScript>();
        generator.availableRooms = rooms;
        generator.availableBackgrounds = backgrounds;
        generator.availableObjects = obstacles;
        generator.objects = new List<GameObject>();
    }

    /// <summary>Plays one command and returns the line to print.</summary>
    public static string Play(string line)
    {
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && (words[0] == "run" || words[0] == "jump") && int.TryParse(words[1], out int frames))
        {
            // Fire1 is held for every frame of a jump and released afterwards; a count of zero or
            // less runs no frames but still prints the status.
            if (words[0] == "jump") Input.held.Add("Fire1");
            for (int i = 0; i < frames; i++) Engine.Frame();
            Input.held.Remove("Fire1");
        }
        else if (words.Length == 1 && Click(words[0]))
        {
            // One frame lets a click take effect: Escape is read in that frame's Update and
            // cleared at its end, and a requested scene is built at its start.
            if (!Engine.quit) Engine.Frame();
        }
        else return Usage;
        return Status();
    }

    static bool Click(string command)
    {
        switch (command)
        {
            case "esc": Input.down.Add(KeyCode.Escape); return true;
            case "sound": soundToggle.isOn = !soundToggle.isOn; return true;
            case "blur": Engine.Send("OnApplicationFocus", false); return true;
            case "background": Engine.Send("OnApplicationPause", true); return true;
        }
        if (scene == 0)
            switch (command)
            {
                case "start": menu.OnStart(); return true;
                case "info": menu.ShowInfo(); return true;
                case "exit": menu.OnExit(); return true;
            }
        else
            switch (command)
            {
                case "restart": dino.OnRestart(); return true;
                case "menu": dino.OnMainMenu(); return true;
                // The resume button is on the pause screen.
                case "resume" when dino.pauseScreen.activeSelf: dino.OnPlay(); return true;
            }
        // A word of the other scene, or resume with no pause screen showing, ends here and makes
        // Play return Usage.
        return false;
    }

    static string Shown(GameObject g) => g.activeSelf ? "shows" : "hidden";
    static string Dash(string s) => s == "" ? "-" : s;

    public static string Status()
    {
        // A toggle that is on is shown as muted.
        string screen = $"camera {camera.orthographicSize:0.00} | sound {(soundToggle.isOn ? "muted" : "on")} | ";
        if (scene == 0)
            screen = "start screen | " + screen + $"info {Shown(menu.infoScreen)} | high score {DataManager.instance.score}";
        else
        {
            var x = dino.transform.position.x;
            var view = camera.transform.position;
            // Obstacles right of the dino, left of the view's right edge (view.x + size × aspect)
            // and above its bottom edge (view.y − size), in order of x.
            var ahead = generator.objects.Select(o => o.transform.position).Where(o => o.x > x && o.x < view.x + camera.orthographicSize * camera.aspect
                && o.y > view.y - camera.orthographicSize).Select(o => o.x).OrderBy(ox => ox);
            screen = "game | " + screen + $"dino {x:0.00} {dino.transform.position.y:0.00} | score {Dash(dino.scoreDisplay.text)} | info {Dash(dino.infoDisplay.text)} | "
                + $"hi {Dash(dino.hiScoreDisplay.text)} | pause {Shown(dino.pauseScreen)} | game over {Shown(dino.gameoverScreen)} | "
                + "obstacles " + Dash(string.Join(" ", ahead.Select(ox => ox.ToString("0.00"))));
        }
        // Clearing after printing makes each line show only the sounds played since the previous
        // one.
        var sounds = Dash(string.Join(" ", AudioSource.played));
        AudioSource.played.Clear();
        return screen + " | sounds " + sounds;
    }
}
