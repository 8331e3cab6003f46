// The start: plays Unity's part for the game and nothing more. It builds the objects of the boot scene with their
// inspector values, runs frames (UnityEngine.Frame.Step) and passes a player's input from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Logic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

static class Program
{
    const string Help =
@"Commands (one a line; blank lines and lines starting with # are skipped):
  click <path>               press and click an object (OnPress, OnClick, as NGUI delivers them), then one frame
  type <path> <text>         set the text of the UIInput on (or under) the object, then one frame
  run <n>                    run n frames (30 a second)
  wait <path> [n]            run frames until an active object matches path (at most n frames, default 900)
  waitgone <path> [n]        run frames until no active object matches path
  waitstate <name> [n]       run frames until the game state is <name> (Update, Login, Story, Home, ...)
  show [path|all]            the active UI tree (or the tree under path, or every scene object) with label texts,
                             sprite names and input texts
  state                      the current game state
  key <KeyCode>              press and release a key (Escape twice quits, as the game does)
  pause / resume             the app goes to / comes back from the background (OnApplicationPause)
  quit                       quit (OnApplicationQuit); the end of input quits too
  help                       this text
A path is object names joined by '/'. It matches the end of an object's path from its root; a leading '/' anchors it
at a root. A name also matches the same name with '(Clone)' after it; Name[k] takes the k-th (from 0) active child of
that name. Only objects active in the hierarchy are found.";

    static Stopwatch sClock;
    static long sFrames;

    static int Main(string[] args)
    {
        string url = Environment.GetEnvironmentVariable("GAME_URL");
        string data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--url" && i + 1 < args.Length) url = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--help" || args[i] == "-h") { Console.WriteLine("Example [--url http://127.0.0.1:<port>/] [--data <folder>]\n" + Help); return 0; }
            else { Console.Error.WriteLine("unknown argument " + args[i]); return 2; }
        }
        // The data folder must be known before the game's static settings read Application.persistentDataPath.
        if (!string.IsNullOrEmpty(data)) Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(data));
        if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8080/";
        if (!url.EndsWith("/")) url += "/";
        // The web files come from the stand-in server; the game's own fixed address is never called.
        GameConfig.URL = url;
        GameConfig.VersionURL = url + GameConfig.VersionCode + "/";

        BuildBootScene();

        bool interactive = !Console.IsInputRedirected;
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true, Name = "stdin" };
        reader.Start();

        sClock = Stopwatch.StartNew();
        if (!Step()) return Finish();
        if (interactive) Console.WriteLine("Type commands (help lists them).");
        while (true)
        {
            string line;
            if (interactive)
            {
                // The game keeps running while the player types.
                if (!lines.TryTake(out line, 0))
                {
                    if (lines.IsCompleted) break;
                    if (!Step()) return Finish();
                    continue;
                }
            }
            else if (!lines.TryTake(out line, Timeout.Infinite)) break;

            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!interactive) Console.WriteLine("> " + line);
            if (!Command(line)) return Finish();
        }
        Application.Quit();
        Step();
        return Finish();
    }

    static int Finish()
    {
        Console.Out.Flush();
        // Game threads (network, version check) may still wait on sockets; the process ends here as a player's does.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Runs one frame, keeping the frames at their real pace, so that time in the game follows the clock as on a device.</summary>
    static bool Step()
    {
        bool alive = Frame.Step();
        sFrames++;
        long due = (long)(sFrames * Frame.DeltaTime * 1000f);
        long now = sClock.ElapsedMilliseconds;
        if (due > now) Thread.Sleep((int)(due - now));
        return alive;
    }

    static bool Run(int n)
    {
        for (int i = 0; i < n; i++) if (!Step()) return false;
        return true;
    }

    // ---------------------------------------------------------------- the boot scene

    /// <summary>
    /// The objects the boot scene holds, with their inspector values. They are built inactive and then woken in the
    /// order the game needs: Game first (its Awake sets the language that every resource path starts with), then the
    /// sound, the platform SDK bridge, the scene nodes and the UI root with UIMgr.
    /// </summary>
    static void BuildBootScene()
    {
        GameObject gameObj = new GameObject("Game");
        gameObj.SetActive(false);
        GameObject sound = new GameObject("Sound");
        sound.SetActive(false);
        GameObject platform = new GameObject("PlatformUtil");
        platform.SetActive(false);
        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);
        GameObject sceneCamera = new GameObject("Main Camera");
        sceneCamera.SetActive(false);
        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.SetActive(false);

        sceneCamera.tag = "MainCamera";
        sceneCamera.AddComponent<Camera>();

        GameObject uiCamera = new GameObject("Camera");
        uiCamera.transform.parent = uiRoot.transform;
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        GameObject uiMgrObj = new GameObject("UIMgr");
        uiMgrObj.transform.parent = uiCamera.transform;
        GameObject fullCollide = new GameObject("FullCollideUI");
        fullCollide.transform.parent = uiMgrObj.transform;
        fullCollide.AddComponent<BoxCollider>();
        fullCollide.SetActive(false);
        UIMgr uiMgr = uiMgrObj.AddComponent<UIMgr>();
        uiMgr.objFullCollideUI = fullCollide;

        Game game = gameObj.AddComponent<Game>();
        game.language = Language.English;
        game.languageText = new string[] { "Chinese", "English", "Russian" };
        game.SceneNode = scene.transform;
        game.SceneCameraNode = sceneCamera.transform;
        game.UINode = uiRoot.transform;
        game.UICameraNode = uiCamera.transform;
        game.fontList = new FontArray[]
        {
            new FontArray { langType = Language.Chinese },
            new FontArray { langType = Language.English },
            new FontArray { langType = Language.Russian },
        };

        // Background music and UI sounds: blank clips, one for each kind the game plays.
        AudioSource source = sound.AddComponent<AudioSource>();
        PlayBackSound back = sound.AddComponent<PlayBackSound>();
        back.backAudioSource = source;
        back.backClipAry = Clips("Back", (int)PlayBackSound.BackSoundType.Count);
        PlayNormalSound normal = sound.AddComponent<PlayNormalSound>();
        foreach (System.Reflection.FieldInfo f in typeof(PlayNormalSound).GetFields())
            if (!f.IsStatic && f.FieldType == typeof(AudioClip)) f.SetValue(normal, new AudioClip { name = f.Name });
        normal.building_TouchAry = Clips("Touch", 64);
        normal.ui_ControlAry = Clips("Control", 6);

        platform.AddComponent<PlatformUtil>();

        gameObj.SetActive(true);
        sound.SetActive(true);
        platform.SetActive(true);
        scene.SetActive(true);
        sceneCamera.SetActive(true);
        uiRoot.SetActive(true);
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] a = new AudioClip[count];
        for (int i = 0; i < count; i++) a[i] = new AudioClip { name = name + i };
        return a;
    }

    // ---------------------------------------------------------------- commands

    static bool Command(string line)
    {
        List<string> words = Split(line);
        string cmd = words[0].ToLowerInvariant();
        int n;
        switch (cmd)
        {
            case "help":
                Console.WriteLine(Help);
                return true;
            case "click":
                {
                    if (words.Count < 2) { Console.WriteLine("click <path>"); return true; }
                    GameObject go = FindOne(words[1]);
                    if (go == null) return true;
                    Collider col = go.GetComponent<Collider>();
                    if (col != null && !col.enabled) { Console.WriteLine("not clickable (its collider is off): " + PathOf(go)); return true; }
                    Console.WriteLine("clicked " + PathOf(go));
                    Click(go);
                    return Step();
                }
            case "type":
                {
                    if (words.Count < 2) { Console.WriteLine("type <path> <text>"); return true; }
                    GameObject go = FindOne(words[1]);
                    if (go == null) return true;
                    UIInput input = go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
                    if (input == null) { Console.WriteLine("no input on " + PathOf(go)); return true; }
                    input.text = words.Count > 2 ? string.Join(" ", words.GetRange(2, words.Count - 2)) : "";
                    Console.WriteLine("typed into " + PathOf(input.gameObject) + ": " + input.text);
                    return Step();
                }
            case "run":
                n = words.Count > 1 && int.TryParse(words[1], out n) ? n : 1;
                return Run(n);
            case "wait":
            case "waitgone":
                {
                    if (words.Count < 2) { Console.WriteLine(cmd + " <path> [frames]"); return true; }
                    int max = words.Count > 2 && int.TryParse(words[2], out n) ? n : 900;
                    bool gone = cmd == "waitgone";
                    for (int i = 0; ; i++)
                    {
                        if ((Find(words[1]).Count == 0) == gone) { Console.WriteLine(cmd + " " + words[1] + ": after " + i + " frames"); return true; }
                        if (i >= max) { Console.WriteLine(cmd + " " + words[1] + ": not so after " + max + " frames"); return true; }
                        if (!Step()) return false;
                    }
                }
            case "waitstate":
                {
                    if (words.Count < 2) { Console.WriteLine("waitstate <name> [frames]"); return true; }
                    int max = words.Count > 2 && int.TryParse(words[2], out n) ? n : 900;
                    for (int i = 0; ; i++)
                    {
                        if (StateName() == words[1]) { Console.WriteLine("state " + words[1] + " after " + i + " frames"); return true; }
                        if (i >= max) { Console.WriteLine("state is " + StateName() + ", not " + words[1] + ", after " + max + " frames"); return true; }
                        if (!Step()) return false;
                    }
                }
            case "state":
                Console.WriteLine("state " + StateName());
                return true;
            case "show":
                Show(words.Count > 1 ? words[1] : null);
                return true;
            case "key":
                {
                    KeyCode key;
                    if (words.Count < 2 || !Enum.TryParse(words[1], true, out key)) { Console.WriteLine("key <" + string.Join("|", Enum.GetNames(typeof(KeyCode))) + ">"); return true; }
                    Input.SetKey(key, true);
                    if (!Step()) return false;
                    Input.SetKey(key, false);
                    return Step();
                }
            case "pause":
                Frame.Pause(true);
                return Step();
            case "resume":
                Frame.Pause(false);
                return Step();
            case "quit":
            case "exit":
                Application.Quit();
                Step();
                return false;
            default:
                Console.WriteLine("unknown command " + words[0] + " (help lists them)");
                return true;
        }
    }

    static string StateName()
    {
        GameState s = GameState.Current;
        return s == null ? "(none)" : s.GetName();
    }

    /// <summary>As NGUI delivers a tap on an object: OnPress(true), OnPress(false), OnClick, each also to the generic event handler.</summary>
    static void Click(GameObject go)
    {
        UICamera.currentTouch = new UICamera.MouseOrTouch();
        try
        {
            Send(go, "OnPress", true);
            Send(go, "OnPress", false);
            Send(go, "OnClick", null);
        }
        finally { UICamera.currentTouch = null; }
    }

    static void Send(GameObject go, string method, object value)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        GameObject generic = UICamera.genericEventHandler;
        if (generic != null && generic != go && generic.activeInHierarchy) generic.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    static List<string> Split(string line)
    {
        List<string> r = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; continue; }
            if (c == ' ' && !quoted) { if (any) r.Add(sb.ToString()); sb.Clear(); any = false; continue; }
            sb.Append(c); any = true;
        }
        if (any) r.Add(sb.ToString());
        return r;
    }

    // ---------------------------------------------------------------- finding objects by path

    static List<GameObject> Roots()
    {
        List<GameObject> r = new List<GameObject>();
        foreach (Object o in Object.FindSceneObjectsOfType(typeof(GameObject)))
        {
            GameObject g = (GameObject)o;
            if (g.transform.parent == null) r.Add(g);
        }
        return r;
    }

    static IEnumerable<Transform> ActiveChildren(Transform t)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf) yield return c;
        }
    }

    static bool NameMatches(string name, string seg)
    {
        return name == seg || name == seg + "(Clone)";
    }

    static List<GameObject> Find(string path)
    {
        bool anchored = path.StartsWith("/");
        string[] segs = path.Trim('/').Split('/');
        List<GameObject> r = new List<GameObject>();
        foreach (GameObject root in Roots()) Walk(root.transform, new List<Transform>(), segs, anchored, r);
        return r;
    }

    static void Walk(Transform t, List<Transform> chain, string[] segs, bool anchored, List<GameObject> r)
    {
        chain.Add(t);
        if (chain.Count >= segs.Length && (!anchored || chain.Count == segs.Length) && EndsWith(chain, segs)) r.Add(t.gameObject);
        foreach (Transform c in ActiveChildren(t)) Walk(c, chain, segs, anchored, r);
        chain.RemoveAt(chain.Count - 1);
    }

    static bool EndsWith(List<Transform> chain, string[] segs)
    {
        for (int i = 0; i < segs.Length; i++)
        {
            Transform t = chain[chain.Count - segs.Length + i];
            string seg = segs[i];
            int index = -1;
            int lb = seg.LastIndexOf('[');
            if (lb > 0 && seg.EndsWith("]") && int.TryParse(seg.Substring(lb + 1, seg.Length - lb - 2), out index)) seg = seg.Substring(0, lb);
            if (!NameMatches(t.name, seg)) return false;
            if (index >= 0)
            {
                if (t.parent == null) return false;
                int k = 0;
                foreach (Transform s in ActiveChildren(t.parent))
                {
                    if (s == t) break;
                    if (NameMatches(s.name, seg)) k++;
                }
                if (k != index) return false;
            }
        }
        return true;
    }

    static GameObject FindOne(string path)
    {
        List<GameObject> found = Find(path);
        if (found.Count == 0) { Console.WriteLine("no active object at " + path); return null; }
        if (found.Count > 1) Console.WriteLine(found.Count + " objects at " + path + "; the first is taken");
        return found[0];
    }

    static string PathOf(GameObject go)
    {
        List<string> names = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    // ---------------------------------------------------------------- the tree

    static void Show(string path)
    {
        List<GameObject> tops;
        if (path == null)
        {
            tops = new List<GameObject>();
            if (Game.UITransform != null && Game.UITransform.gameObject.activeInHierarchy) tops.Add(Game.UITransform.gameObject);
            else tops = Roots();
        }
        else if (path == "all") tops = Roots();
        else tops = Find(path);
        if (tops.Count == 0) Console.WriteLine("no active object at " + path);
        StringBuilder sb = new StringBuilder();
        foreach (GameObject g in tops) Tree(g.transform, 0, sb);
        Console.Write(sb.ToString());
    }

    static void Tree(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(t.name);
        GameObject go = t.gameObject;
        UILabel label = go.GetComponent<UILabel>();
        if (label != null) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null) sb.Append(" [").Append(sprite.spriteName).Append(']');
        UIInput input = go.GetComponent<UIInput>();
        if (input != null) sb.Append(" <input \"").Append(input.text).Append("\">");
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) sb.Append(" (not clickable)");
        sb.Append('\n');
        foreach (Transform c in ActiveChildren(t)) Tree(c, depth + 1, sb);
    }
}
