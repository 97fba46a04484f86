// The host's part, as Unity's editor and player would play it: builds each scene's objects in code,
// turns typed commands into input and frames, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every scene is built in code as a fixed set of objects, and the engine's frame loop is then
/// driven from text commands. Start resets the quit flag, installs Build as the scene builder and
/// loads a scene. The engine calls Build again on every later scene load, so each scene's objects
/// are rebuilt from scratch. Run turns one command into input state and a count of 0.02 s frames,
/// and Screen then renders the result as text. All state lives in the engine's static lists and
/// Input's static fields, so only one scene runs at a time.
/// </summary>
public static class Host
{
    static readonly string[] acts = { "Act 1 - Scene 4", "Act 3 - Scene 4", "Act 5 - Scene 2" };
    static readonly string[] speakers = { "Ghost", "Gertrude", "Laertes" };

    public static void Main(string[] args)
    {
        // The first screen is printed before any input is read; with no argument the game opens on
        // the Main scene.
        Console.Write(Start(args.Length > 0 ? args[0] : "Main"));
        string line;
        // The loop ends when a script calls Application.Quit or input reaches end of stream; blank
        // lines are skipped and other lines are trimmed, though inner spaces are kept.
        while (!Application.quitCalled && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() != "") Console.Write(Run(line.Trim()));
        }
    }

    public static string Start(string scene)
    {
        // The flag is static, so an earlier game that pressed Exit would otherwise leave it set.
        Application.quitCalled = false;
        Engine.sceneBuilder = Build;
        Engine.Load(scene);
        // This runs one frame (0.02 s over a 0.02 s deltaTime), so every new script's Start and
        // first Update have run before the first screen is returned.
        return Run("wait 0.02");
    }

    static GameObject Place(string name, float x, float y)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// Each call makes a new object that registers itself with the engine and holds only its
    /// Transform and the one component T.
    /// </summary>
    static T Add<T>(string name, float x = 0, float y = 0) where T : Component, new() => Place(name, x, y).AddComponent<T>();

    // As Unity's inspector does, the scene wires each button's onClick.
    static Button AddButton(string name, string label, Action<Button> handler)
    {
        var button = Add<Button>(name);
        // The label lives on a Text beside the Button: Run's press command matches it and Screen
        // prints it, while Screen's list of plain texts skips it.
        button.gameObject.AddComponent<Text>().text = label;
        // The closure hands the handler its own button, so one handler shared by several buttons,
        // as in Main, can tell which one was pressed.
        button.onClick = () => handler(button);
        return button;
    }

    static void Build(string scene)
    {
        // Every scene, menus included, gets these three objects, because Screen reads the first
        // shown AudioSource and the object named Panel.
        Add<Image>("Panel");
        Add<Text>("Act");
        var camera = Add<AudioSource>("Main Camera");
        // This is the index into acts and speakers, or -1 for menus and any other scene name such
        // as Kill both.
        int act = Array.IndexOf(acts, scene);
        if (scene == "SceneSelector")
        {
            var select = Add<SceneSelect>("SceneSelect");
            foreach (var name in acts) AddButton(name, name, select.click);
        }
        else if (act < 0)
        {
            // Only scenes that are neither the selector nor an act, such as Main, Kill both or an
            // unknown name, get Opcional on the camera.
            camera.gameObject.AddComponent<Opcional>();
        }
        if (scene == "Main")
        {
            var menu = Add<MainScene>("MainScene");
            AddButton("PlayButton", "Play", menu.comen);
            AddButton("SceneSelect", "Scene select", menu.comen);
            AddButton("Exit", "Exit", menu.comen);
        }
        // Menus stop here; an act goes on to build the stage and the dialogue wiring.
        if (act < 0) return;

        var hamlet = Place("Hamlet", 0, 0);
        hamlet.AddComponent<playerController>();
        hamlet.AddComponent<Rigidbody2D>();
        hamlet.AddComponent<Collider2D>();
        hamlet.AddComponent<Animator>();
        camera.gameObject.AddComponent<cameraController>().player = hamlet;
        camera.transform.position = new Vector3(0, 0, -10);
        // ToDictionary runs the lambda eagerly and in array order, so the characters are created
        // as Ghost, Claudius, Gertrude, Laertes, and Screen lists them in that order after the
        // camera and Hamlet.
        var animators = new[] { ("Ghost", 3f), ("Claudius", 6f), ("Gertrude", 4f), ("Laertes", 5f) }.ToDictionary(c => c.Item1, c =>
        {
            // Only this act's speaker stands at (3, 0) on Hamlet's line and gets a Collider2D.
            // With radii of 0.5 each, contact starts once the two are less than 1 apart, that is,
            // once Hamlet's x passes 2. The others stand at y 2.
            bool speaks = c.Item1 == speakers[act];
            var animator = Add<Animator>(c.Item1, speaks ? 3 : c.Item2, speaks ? 0 : 2);
            if (speaks)
            {
                animator.gameObject.tag = "NPC";
                animator.gameObject.AddComponent<NPC>();
                animator.gameObject.AddComponent<Collider2D>();
            }
            return animator;
        });
        var parser = Add<DialogueParser>("DiagParOb");
        var admin = Add<ButtonAdm>("EventSystem");
        parser.diag = Add<Text>("Line");
        parser.nam = Add<Text>("Speaker");
        // The assignment is chained, so the parser and the button admin share one array of three
        // Option buttons, all created with empty labels and handled by admin.accion.
        parser.op1 = admin.nomas = Enumerable.Range(1, 3).Select(i => AddButton("Option " + i, "", admin.accion)).ToArray();
        parser.textOp = parser.op1.Select(b => b.GetComponent<Text>()).ToArray();
        parser.pos = Place("pos", 5, 0);
        parser.pos2 = Place("pos2", 6, 0);
        parser.lae = animators["Laertes"];
        parser.cla = animators["Claudius"];
        parser.ger = animators["Gertrude"];
        // This Rigidbody2D lets a velocity move Laertes in the frame loop; lae and laer refer to
        // the same character.
        parser.laer = animators["Laertes"].gameObject.AddComponent<Rigidbody2D>();
    }

    // Runs one command's frames and returns what the screen shows after it.
    public static string Run(string command)
    {
        var words = command.Split(' ');
        // Triggers accumulate across frames, so they are cleared first and each screen shows only
        // those set during this command.
        foreach (var animator in Engine.Shown<Animator>()) animator.triggers.Clear();
        if (words[0] == "wait" && words.Length == 2)
        {
            Frames(words[1]);
        }
        else if (words[0] == "hold" && words.Length == 3)
        {
            // An arrow name becomes a full-strength axis; any other word, such as escape, is held
            // as a key name instead.
            var axis = words[1] switch { "right" => ("Horizontal", 1), "left" => ("Horizontal", -1), "up" => ("Vertical", 1), "down" => ("Vertical", -1), _ => ("", 0) };
            if (axis.Item2 == 0) Input.keys.Add(words[1]);
            else Input.axes[axis.Item1] = axis.Item2;
            Frames(words[2]);
            Input.keys.Clear();
            Input.axes.Clear();
            // One more frame runs with nothing held, so scripts see the release before the screen
            // is taken; hold right 1 runs 50 frames with input and then one without.
            Engine.Frame();
        }
        else if (command == "click")
        {
            // GetMouseButtonDown is true only in the first of the two frames.
            Input.mouse0Down = true;
            Engine.Frame();
            Input.mouse0Down = false;
            Engine.Frame();
        }
        else if (words[0] == "press")
        {
            // Everything after "press " is the name, so names with spaces work, and an extra space
            // keeps a leading one: "press  Kill Polonius" looks for " Kill Polonius".
            string name = command.Substring(6);
            // Only a shown, enabled button can be pressed, matched either by object name or by
            // label.
            var button = Engine.Shown<Button>().FirstOrDefault(b => b.name == name || b.GetComponent<Text>()?.text == name);
            if (button == null) return "no button " + name + " is shown\n";
            // The handler is called directly, then two frames run so its effects show.
            button.onClick();
            Frames("0.04");
        }
        else
        {
            return "commands: wait S, hold KEY S (right, left, up, down, escape), click, press NAME\n";
        }
        return Screen();
    }

    static void Frames(string seconds)
    {
        // The frame count is the seconds divided by deltaTime, rounded: wait 1.2 runs 60 frames
        // and wait 2.2 runs 110, while zero or negative times run none. The invariant culture
        // makes a dot the decimal point.
        for (int i = (int)Math.Round(double.Parse(seconds, CultureInfo.InvariantCulture) / Time.deltaTime); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    static string Screen()
    {
        var screen = new StringBuilder($"[{SceneManager.GetActiveScene().name}]\n");
        // After Application.Quit the screen holds only the scene header and quit.
        if (Application.quitCalled) return screen.Append("quit\n").ToString();
        foreach (var text in Engine.Shown<Text>().Where(t => t.text != "" && t.GetComponent<Button>() == null))
        {
            screen.Append($"{text.name}: {text.text}\n");
        }
        foreach (var button in Engine.Shown<Button>())
        {
            screen.Append($"button {button.name}: {button.GetComponent<Text>().text}\n");
        }
        // Every object is walked, shown or not, in creation order, and each one's distinct
        // triggers appear once.
        foreach (var o in Engine.objects.Where(o => o.GetComponent<Animator>() != null || o.GetComponent<cameraController>() != null))
        {
            var p = o.transform.position;
            var triggers = o.GetComponent<Animator>()?.triggers.Distinct() ?? Enumerable.Empty<string>();
            // TrimEnd drops the trailing space left when there are no triggers.
            screen.Append($"{o.name} ({Number(p.x)}, {Number(p.y)}) {string.Join(" ", triggers)}".TrimEnd() + "\n");
        }
        var music = Engine.Shown<AudioSource>().First();
        var panel = GameObject.Find("Panel").GetComponent<Image>();
        // The panel counts as shown only while its Image is enabled and its alpha is above zero.
        bool shown = panel.enabled && panel.material.color.a > 0;
        return screen.Append($"music {Number(music.volume)}{(music.isPlaying ? " playing" : "")}; " +
            $"panel {(shown ? "shown, alpha " + Number(panel.material.color.a) : "hidden")}\n").ToString();
    }

    /// <summary>
    /// This rounds to two places; adding zero turns a negative zero positive, so -0.001 prints 0.00
    /// rather than -0.00.
    /// </summary>
    static string Number(float value) => (Math.Round(value, 2) + 0).ToString("0.00", CultureInfo.InvariantCulture);
}
