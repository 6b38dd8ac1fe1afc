// The host's part: builds the Menu and Game scenes in code, as their scene files would hold them,
// and plays commands from standard input, printing the screen after each.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Runs before Main or any other Program member is used, so LoadLevel can call build even when
    /// tests call run directly.
    /// </summary>
    static Program()
    {
        Application.sceneBuilder = build;
    }
    public static void Main()
    {
        Console.WriteLine(run("load Menu"));
        string line;
        // Stops once Application.Quit has been called or input ends, where ReadLine gives null.
        while (!Application.quit && (line = Console.ReadLine()) != null)
            Console.WriteLine(run(line));
    }
    // A command takes its frame and one more, in which what it showed starts; wait N takes N.
    public static string run(string line)
    {
        // Words are split on single spaces; a command with too few words throws, and an unknown
        // one only advances two frames.
        string[] w = line.Split(' ');
        int frames = 2;
        switch (w[0])
        {
            case "load":
                // The optional third word sets the level number before the scene is rebuilt, as in
                // load Game 2.
                if (w.Length > 2)
                    MApplication.instance.currentLevel = int.Parse(w[2]);
                Application.LoadLevel(w[1]);
                break;
            case "click":
            case "press":
                // Screen pixels, which Camera maps at 100 per world unit around (640, 360): click
                // 640 460 hits world (0, 1) through a camera at the origin, the Menu's PlayBtn.
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                Input.mouseDown = true;
                // A click runs one frame with the button down so OnMouseDown reaches the object
                // hit, then sets mouseUp for the next frame's OnMouseUp; press leaves that to a
                // later release.
                if (w[0] == "click")
                {
                    Engine.Frame();
                    Input.mouseUp = true;
                }
                break;
            case "release":
                Input.mouseUp = true;
                break;
            case "key":
                // Takes a KeyCode name such as Escape or Space; Frame clears it after one frame.
                Input.key = Enum.Parse<KeyCode>(w[1]);
                break;
            case "wait":
                frames = int.Parse(w[1]);
                break;
            case "move":
                GameObject.Find("hand").transform.position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                break;
            case "touch":
                // Acts as if the hand entered the named object's trigger; throws if either object
                // is hidden or gone.
                GameObject.Find(w[1]).SendMessage("OnTriggerEnter2D", GameObject.Find("hand").collider2D);
                break;
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        // Collects texts of labels and text meshes on live objects in creation order, so hidden
        // popups and null texts add nothing.
        var texts = GameObject.all.Where(g => g.live).SelectMany(g => g.components)
            .Select(c => c is MLabel l ? l.text : c is tk2dTextMesh t ? t.text : null).Where(t => t != null);
        return "level: " + Application.loadedLevelName + (Application.quit ? " (quit)" : "") + "\ntexts: " + string.Join(" | ", texts);
    }

    static GameObject make(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
    {
        GameObject g = new GameObject(name);
        g.tag = tag;
        // The parent is set before the local position, so x and y are relative to the parent.
        if (parent != null)
            g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }
    static GameObject hidden(GameObject g)
    {
        // An inactive object and all its children are skipped by Find, by clicks and by the
        // printed texts.
        g.active = false;
        return g;
    }
    static T part<T>(GameObject g, float width = 0, float height = 0) where T : Component, new()
    {
        // Every part gets a SpriteRenderer; only a positive width adds a width by height collider,
        // which clicks and raycasts hit.
        g.AddComponent<SpriteRenderer>();
        if (width > 0)
            g.AddComponent<Collider2D>().size = new Vector2(width, height);
        return g.AddComponent<T>();
    }
    static MButton button(string name, float x, float y, GameObject parent = null)
    {
        // Buttons are tagged Button and get a 1 by 1 collider centred on their position.
        return part<MButton>(make(name, x, y, parent, "Button"), 1, 1);
    }
    static GameObject camera(string name, string tag = "Untagged")
    {
        return make(name, 0, 0, null, tag).AddComponent<Camera>().gameObject;
    }

    static void build(string scene)
    {
        if (scene == "Menu")
        {
            Menu menu = camera("Main Camera", "MainCamera").AddComponent<Menu>();
            button("PlayBtn", 0, 1);
            button("SettingsBtn", 0, -1);
            GameObject prompt = menu.exitContainer = hidden(make("exit", 0, 0));
            MExit exit = prompt.AddComponent<MExit>();
            // AcceptBtn sits at world (-2, -2.5), screen (440, 110); CancelBtn at screen (840,
            // 110).
            exit.accessBtn = button("AcceptBtn", -2, -2.5f, prompt);
            exit.cancelBtn = button("CancelBtn", 2, -2.5f, prompt);
            exit.text = part<MLabel>(make("exitText", 0, 1, prompt));
            exit.back = part<MSprite>(make("back", 0, 0, prompt)).gameObject;
            menu.music = hidden(make("Music", 0, 0));
        }
        // Any name but Game stops here, so Menu ends after its own objects and scenes such as
        // Levels or Settings load empty.
        if (scene != "Game")
            return;
        // Made before the main camera, so Frame tries clicks through this camera first.
        camera("UICamera");
        Game game = camera("Main Camera", "MainCamera").AddComponent<Game>();
        button("PauseBtn", 5.8f, 3);
        GameObject popup = game.pause = hidden(make("pause", 3, 2));
        MPause pause = popup.AddComponent<MPause>();
        pause.back = part<MSprite>(make("back", 0, 0, popup)).gameObject;
        pause.label = part<MLabel>(make("pauseText", 0, 1, popup));
        pause.menuBtn = button("MenuBtn", -2, -1, popup);
        pause.resumeBtn = button("ResumeBtn", 0, -1, popup);
        pause.replayBtn = button("ReplayBtn", 2, -1, popup);
        foreach (string sound in new[] { "DownSnd", "UpSnd" })
            make(sound, 0, 0).AddComponent<AudioSource>().gameObject.AddComponent<MSound>();

        game.finish = hidden(make("finish", 0, 0));
        MFinish finish = game.finish.AddComponent<MFinish>();
        finish.label = part<MLabel>(make("finishText", 0, 2, game.finish));
        finish.stars = new GameObject[3];
        // One button per action, named after its method: RetryClick, MenuClick and NextClick at
        // screen x 440, 640 and 840, y 160.
        Action[] clicks = { game.RetryClick, game.MenuClick, game.NextClick };
        for (int i = 0; i < 3; i++)
        {
            // Stars sit at x -1, 0 and 1 of the finish popup, hidden until MFinish shows them.
            finish.stars[i] = hidden(make("star" + i, i - 1, 1, game.finish));
            // Copied into a local inside the loop so each lambda calls its own action; capturing
            // clicks[i] would read the shared i, which ends at 3.
            Action click = clicks[i];
            button(click.Method.Name, i * 2 - 2, -2, game.finish).onClick = (a) => click();
        }
        game.scoreTextMesh = make("score", -3, 3.2f).AddComponent<tk2dTextMesh>();

        game.build = hidden(make("build", 0, 0));
        BuildScript build = game.build.AddComponent<BuildScript>();
        build.frames = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            build.frames[i] = hidden(make("frame" + i, 0, 0, game.build));
            // Frame i is 3 wide and i + 2 tall, so heights run 2, 3, 4, and the MSprite height
            // matches the collider.
            part<MSprite>(build.frames[i], 3, i + 2).height = i + 2;
        }
        foreach (string name in new[] { "cat", "nut" })
        {
            // The cat at x 4 and the nut at x 12, both tagged Bonus with a 1 by 1 collider.
            BonusScript bonus = part<BonusScript>(make(name, name == "cat" ? 4 : 12, 1, null, "Bonus"), 1, 1);
            bonus.isCat = name == "cat";
            bonus.frames = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
        }

        GameObject player = make("player1", 0, 0);
        player.AddComponent<Rigidbody2D>();
        PlayerScript script = player.AddComponent<PlayerScript>();
        // The hand sits one unit above the player, tagged Player, with its joint off and a 0.3 by
        // 0.3 collider.
        script.hand = make("hand", 0, 1, player, "Player");
        script.hand.AddComponent<Rigidbody2D>();
        script.hand.AddComponent<DistanceJoint2D>().enabled = false;
        script.hand.AddComponent<Collider2D>().size = new Vector2(0.3f, 0.3f);
        script.createRopePos = make("ropeOrigin", 0, 0.3f, script.hand);
        script.ropeMaterial = new Material();
        GameObject container = make("container", 0, 0);
        script.leftBtn = button("LeftBtn", -5.6f, -3, container);
        script.rightBtn = button("RightBtn", 5.6f, -3, container);
        game.fakeSquirrles = new[] { make("spare0", -6, 3.2f), make("spare1", -5.5f, 3.2f) };
        // A hidden template; Instantiate names its active clones squirrel(Clone).
        game.squirrlePrefap = hidden(make("squirrel", 0, 0));
    }
}
