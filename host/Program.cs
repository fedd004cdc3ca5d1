/*
 * Drives the game without a device: each Host sets the global device settings, resets the engine
 * and builds the scene's objects, then advances game time in fixed 60-per-second frames. Typed
 * commands go through Execute, which turns them into frames, pointer presses and key presses and
 * returns text to print. The scene's state roots, the children of "all_states", are what commands
 * search and describe: tap by name finds an active object there, and screen lists the state stack
 * and the texts and buttons of the top state. Commands act only through frames, so each press is
 * seen by the game before the next command runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The start: does what the engine does for this game and no more. It builds the scene's objects,
/// runs frames at 60 a second of game time, feeds the pointer and keys from typed commands and
/// prints what the screen shows.
/// </summary>
public class Host
{
    /// <summary>
    /// Length of every simulated frame; "wait 1" runs 60 of them and "wait 0.5" runs 30.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        Host host = new Host(args);
        // One frame before the first command, so the scene has run once before any input arrives.
        host.Frames(1);
        string line;
        // Reading stops when the game asks to quit, when input ends, or when "quit" is typed.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            Console.Write(host.Execute(line));
        }
    }

    /// <summary>Options: --data DIR (saved progress), --model NAME (device model), --cohort NAME (A/B cohort).</summary>
    public Host(params string[] args)
    {
        // Defaults come first, so every option left out of the arguments still gets a value.
        Application.persistentDataPath = "data";
        SystemInfo.deviceModel = "Host";
        VoodooSauce.cohort = null;
        // Arguments are read in pairs; a trailing option without a value is ignored, and an
        // unknown option is skipped together with its value.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": Application.persistentDataPath = args[i + 1]; break;
                case "--model": SystemInfo.deviceModel = args[i + 1]; break;
                case "--cohort": VoodooSauce.cohort = args[i + 1]; break;
            }
        }
        Engine.Reset();
        VuforiaRuntime.Reset();
        // Cleared before the scene is built, so a Host made after an earlier quit still runs
        // frames.
        Application.quitRequested = false;
        BuildScene();
    }

    /// <summary>
    /// The object stays inactive while the component is added and wired, so its fields are already
    /// set when the object is activated, as with inspector values.
    /// </summary>
    private static T SceneObject<T>(string name, Action<T> wire = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        if (wire != null)
        {
            wire(c);
        }
        go.SetActive(true);
        return c;
    }

    /// <summary>The objects the game finds in its scene, wired as the inspector would.</summary>
    private void BuildScene()
    {
        // Only this camera carries the MainCamera tag; GameCamera and ClearCamera are untagged.
        SceneObject<Camera>("Main Camera", c => c.gameObject.tag = "MainCamera");
        Camera game = SceneObject<Camera>("GameCamera");
        Camera clear = SceneObject<Camera>("ClearCamera");
        SceneObject<DNSoundManager>("SoundManager");
        SceneObject<PathologicalGames.SpawnPool>("GlobalPool", p => p.prefabs.Add(ShapePrefabs.StarParticle().transform));
        SceneObject<Shapes>("Shapes", s =>
        {
            s.specialShapes = ShapePrefabs.Special();
            s.specialShapesPaid = ShapePrefabs.SpecialPaid();
            s.noneIcon = ShapePrefabs.NoneIcon();
        });
        SceneObject<MyPurchaseDelegate>("MyPurchaseDelegate");
        SceneObject<EventSystem>("EventSystem");
        SceneObject<ArManager>("ArManager", ar =>
        {
            ar.clearCamera = clear;
            ar.gameCamera = game;
            // ARCamera and PlaneFinder are built inside ArManager's wiring, so they are complete
            // before ArManager itself is activated.
            ar.arCamera = SceneObject<Camera>("ARCamera", c =>
            {
                // Both AR components start disabled.
                c.gameObject.AddComponent<VuforiaBehaviour>().enabled = false;
                c.gameObject.AddComponent<DefaultInitializationErrorHandler>().enabled = false;
                new GameObject("ARCameraContent").transform.SetParent(c.transform);
            });
            ar.anchorStage = new GameObject("GroundPlaneStage");
            ar.contentPositioningBehaviour = ar.anchorStage.AddComponent<ContentPositioningBehaviour>();
            // The plane finder's automatic hit tests are routed to ArManager.
            ar.planeFinder = SceneObject<PlaneFinderBehaviour>("PlaneFinder", f => f.OnAutomaticHitTest.AddListener(ar.OnAutomaticHitTest));
            GameObject arLayer = new GameObject("ARLayer");
            arLayer.transform.SetParent(ar.anchorStage.transform);
            ar.pedestal = new GameObject("ARPedestal");
            // A unit cube mesh and box scaled to the slab: ARPlayState hides whatever has no mesh above the plane.
            ar.pedestal.AddComponent<MeshRenderer>();
            ar.pedestal.AddComponent<BoxCollider>();
            ar.pedestal.transform.localScale = new Vector3(0.12f, 0.02f, 0.12f);
            ar.pedestal.transform.SetParent(arLayer.transform);
            ar.greenPlane = new GameObject("GreenPlane");
            ar.greenPlane.AddComponent<MeshRenderer>();
            ar.greenPlane.transform.SetParent(ar.anchorStage.transform);
        });
        // Created last, so every other scene object already exists when it is activated.
        SceneObject<DNStateManager>("DNStateManager", m => m.hapticFeedback = m.gameObject.AddComponent<iOSHapticFeedback>());
    }

    public void Frames(int count)
    {
        // Stops early once the game requests quit, so later frames are dropped.
        for (int i = 0; i < count && !Application.quitRequested; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>World units (x -500..500, y around 0) to the screen pixels the engine reports.</summary>
    private static Vector3 ToScreen(float x, float y)
    {
        // Maps x from -500..500 onto 0..Screen.width and y from -SCREEN_HEIGHT/2..SCREEN_HEIGHT/2
        // onto 0..Screen.height; with SCREEN_HEIGHT 1333, the point (0, 0) lands in the middle of
        // the screen.
        return new Vector3((x + 500f) * Screen.width / 1000f, (y + DNConstants.SCREEN_HEIGHT / 2f) * Screen.height / DNConstants.SCREEN_HEIGHT, 0);
    }

    public void Press(float x, float y, bool down)
    {
        Input.SetPointer(ToScreen(x, y), down);
        // One frame after each pointer change, so the game sees every press and release on its
        // own.
        Frames(1);
    }

    public void Key(string key)
    {
        Input.SetKey(key, true);
        Frames(1);
        // The key is held down for one frame and released on the next.
        Input.SetKey(key, false);
        Frames(1);
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do not matter.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        // Numbers are parsed in the invariant culture, so decimals use a point, as in "wait 0.5".
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "wait":
                // Seconds are rounded to whole frames: "wait 0.51" gives 30.6, which rounds to 31
                // frames.
                Frames((int)Math.Round(Number(1) / FrameTime));
                return "";
            case "tap":
                Vector3 at;
                // Two words with a numeric first word are read as coordinates; anything else is
                // read as an object name.
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float tx))
                {
                    at = new Vector3(tx, Number(2));
                }
                else
                {
                    // The name is everything after "tap", so names containing spaces still match.
                    GameObject target = FindVisible(line.Trim().Substring(4).Trim());
                    if (target == null)
                    {
                        return "no visible object named " + line.Trim().Substring(4).Trim() + "\n";
                    }
                    // Taps the object's world position, the same units that screen prints.
                    at = target.transform.position;
                }
                Press(at.x, at.y, true);
                Press(at.x, at.y, false);
                return "";
            case "drag":
                // Eleven held frames move evenly from start to end: "drag 0 0 100 0" presses at x
                // 0, 10, …, 100.
                for (int i = 0; i <= 10; i++)
                {
                    Press(Number(1) + (Number(3) - Number(1)) * i / 10f, Number(2) + (Number(4) - Number(2)) * i / 10f, true);
                }
                // Released at the end point after the last held frame.
                Press(Number(3), Number(4), false);
                return "";
            case "back":
                Key("escape");
                return "";
            case "screen":
                return DescribeScreen();
            default:
                return "unknown command: " + words[0] + " (wait S, tap NAME, tap X Y, drag X1 Y1 X2 Y2, back, screen, quit)\n";
        }
    }

    /// <summary>The state roots in push order, so the top state is last.</summary>
    public List<Transform> States()
    {
        List<Transform> states = new List<Transform>();
        // The stack is empty when "all_states" does not exist.
        GameObject all = GameObject.Find("all_states");
        if (all != null)
        {
            foreach (Transform root in all.transform)
            {
                states.Add(root);
            }
        }
        return states;
    }

    /// <summary>An active object of that name, looked for in the top state first, then in the others.</summary>
    public GameObject FindVisible(string name)
    {
        List<Transform> states = States();
        // States are searched from the top one down, and the first active match in child order
        // wins, so a covered state's object is used only if the top state has none.
        for (int i = states.Count - 1; i >= 0; i--)
        {
            foreach (Transform t in states[i].GetComponentsInChildren<Transform>())
            {
                if (t.name == name && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>The state stack, top last, then the texts and names of the visible objects of the top state.</summary>
    public string DescribeScreen()
    {
        StringBuilder sb = new StringBuilder();
        List<Transform> states = States();
        // For example "states: PlayState > PauseState", with the top state last.
        sb.Append("states: ").Append(string.Join(" > ", states.ConvertAll(s => s.name))).Append('\n');
        if (states.Count > 0)
        {
            // Only the top state is listed, including its root.
            foreach (Transform t in states[states.Count - 1].GetComponentsInChildren<Transform>())
            {
                string text = TextOf(t.gameObject);
                bool button = t.GetComponent<DNGuiObject>() != null;
                if (text != null || button)
                {
                    Vector3 pos = t.position;
                    // Buttons, which are objects with a DNGuiObject, are shown in brackets, for
                    // example  [play] "PLAY" at 0 -300.
                    sb.Append(button ? "  [" + t.name + "]" : "  " + t.name);
                    sb.Append(text != null ? " \"" + text + "\"" : "");
                    // Positions are rounded to whole world units.
                    sb.Append(" at ").Append(pos.x.ToString("F0", CultureInfo.InvariantCulture)).Append(' ').Append(pos.y.ToString("F0", CultureInfo.InvariantCulture)).Append('\n');
                }
            }
        }
        return sb.ToString();
    }

    private static string TextOf(GameObject go)
    {
        // A UI Text is used only when it is enabled; otherwise a TextMesh, then a DNBitmapText, is
        // tried, and empty strings count as no text.
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            return text.text;
        }
        TextMesh mesh = go.GetComponent<TextMesh>();
        if (mesh != null && !string.IsNullOrEmpty(mesh.text))
        {
            return mesh.text;
        }
        DNBitmapText bitmap = go.GetComponent<DNBitmapText>();
        if (bitmap != null && !string.IsNullOrEmpty(bitmap.text))
        {
            return bitmap.text;
        }
        return null;
    }
}
