// The start's engine side: plays Unity's part for the game and nothing more. It builds the objects of the boot scene
// with their inspector values, runs frames (UnityEngine.Frame.Step) and carries out a player's commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Logic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Boots the game as Unity would and takes a player's commands (see Help). The console program (Program) reads them
/// from standard input; tests call Boot and Execute directly.
/// </summary>
public static class Host
{
    public const string Help =
@"Commands (one a line; blank lines and lines starting with # are skipped):
  click <path>               press and click an object (OnPress, OnClick, as NGUI delivers a tap), then one frame
  press <path>               press an object and hold it (OnPress(true)), then one frame
  release                    let go of the held object (OnPress(false), OnClick, as NGUI delivers the end of a
                             touch that did not move), then one frame
  drag <path> <dx> <dy>      press an object of the scene where the main camera shows it, move the touch by dx, dy
                             pixels in 10 steps (OnDrag, a frame each), release (OnPress(false), OnDrop), as the
                             game's scene input (GameInput) delivers a drag, then one frame
  drop <path> <target> <dx> <dy>  press a UI object, move the touch by dx, dy pixels in 10 steps (OnDrag, a frame
                             each), release it over target (OnPress(false); target gets OnDrop with the dragged
                             object, as NGUI delivers a drop), then one frame
  animevent <path> <method>  the animation of an object reaches an event that calls method on it (SendMessage, as
                             Unity fires animation events; the stand-in plays no clips), then one frame
  type <path> <text>         set the text of the UIInput on (or under) the object, then one frame
  run <n>                    run n frames (30 a second)
  wait <path> [n]            run frames until an active object matches path (at most n frames, default 900), then
                             one frame more (so that what came up has started)
  waitgone <path> [n]        run frames until no active object matches path, then one frame more
  waittext <path> <text> [n] run frames until the label of an object at path shows text (quote it if it has
                             spaces), then one frame more
  waitstate <name> [n]       run frames until the game state is <name> (Update, Login, Story, Home, ...), then one
                             frame more
  show [path|all]            the active UI tree (or the tree under path, or every scene object) with label texts,
                             sprite names and input texts
  state                      the current game state
  key <KeyCode>              press and release a key (Escape twice quits, as the game does)
  gui [x y]                  click the immediate-mode GUI (OnGUI) at x, y (GUI coordinates, top left 0, 0) in one frame,
                             then (or, without a point, only) one frame and what the GUI drew in it (buttons in [], texts)
  pause / resume             the app goes to / comes back from the background (OnApplicationPause)
  quit                       quit (OnApplicationQuit)
  help                       this text
A path is object names joined by '/'. It matches the end of an object's path from its root; a leading '/' anchors it
at a root. A name also matches the same name with '(Clone)' after it; Name[k] takes the k-th (from 0) active child of
that name. Only objects active in the hierarchy are found.";

    /// <summary>How fast frames run against the clock: 1 = 30 frames a real second, as on a device (network replies
    /// then arrive in game time as they would); 2 = twice as fast; 0 = no waiting at all.</summary>
    public static double Speed = 1;

    static bool sBooted;
    static Stopwatch sClock;
    static long sFrames;

    /// <summary>False once the game has quit (quit, Escape twice, or Application.Quit from the game).</summary>
    public static bool Running { get; private set; }

    /// <summary>
    /// Starts the game against the stand-in servers at url (the web address, e.g. http://127.0.0.1:8700/) with its
    /// data in dataFolder (Application.persistentDataPath). The first call builds the boot scene and runs its first
    /// frame. A later call, after Reset, starts the game over the way the game itself does after "Back to start" on
    /// its network dialog: from the version check (the Update state), then sign-in with the account of the (new)
    /// data folder.
    /// </summary>
    public static void Boot(string url, string dataFolder)
    {
        if (sBooted && !Running) throw new InvalidOperationException("the game has quit; a quit ends the process, as on a device");
        // The data folder must be set before the game's static settings first read Application.persistentDataPath.
        if (!string.IsNullOrEmpty(dataFolder))
        {
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(dataFolder));
        }
        if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8700/";
        if (!url.EndsWith("/")) url += "/";
        // The web files come from the stand-in server; the game's own fixed address is never called.
        GameConfig.URL = url;
        GameConfig.VersionURL = url + GameConfig.VersionCode + "/";

        if (sClock == null) sClock = Stopwatch.StartNew();
        if (!sBooted)
        {
            sBooted = true;
            Running = true;
            BuildBootScene();
        }
        else
        {
            // The state changes once the curtain is down, some frames on; until then the old screens stay.
            GameState.ChangeState("Update");
            for (int i = 0; i < 300 && StateName() != "Update" && Step(); i++) { }
        }
        Step();
    }

    /// <summary>
    /// Ends the current run before the next Boot: the session still waiting on the network is dropped, and the
    /// account of the data folder is signed out of the platform stand-in. The scene stays, as the game's own
    /// "Back to start" keeps it; the next Boot goes back to the start.
    /// </summary>
    public static void Reset()
    {
        if (!sBooted || !Running) return;
        NetworkLogic.Reset();
        Player.UID = null;
    }

    /// <summary>Carries out one command line and returns what it reports (lines ending in a newline).</summary>
    public static string Execute(string commandLine)
    {
        StringBuilder o = new StringBuilder();
        if (!Running) { o.AppendLine("the game has quit"); return o.ToString(); }
        List<string> words = Split(commandLine.Trim());
        if (words.Count == 0 || words[0].StartsWith("#")) return "";
        string cmd = words[0].ToLowerInvariant();
        int n;
        switch (cmd)
        {
            case "help":
                o.AppendLine(Help);
                break;
            case "click":
            case "press":
                {
                    if (words.Count < 2) { o.AppendLine(cmd + " <path>"); break; }
                    GameObject go = FindOne(words[1], o);
                    if (go == null) break;
                    Collider col = go.GetComponent<Collider>();
                    if (col != null && !col.enabled) { o.AppendLine("not clickable (its collider is off): " + PathOf(go)); break; }
                    o.AppendLine(cmd + "ed " + PathOf(go));
                    if (cmd == "click") Click(go); else Press(go);
                    Step();
                    break;
                }
            case "release":
                if (sPressed == null) { o.AppendLine("nothing is pressed"); break; }
                o.AppendLine("released " + PathOf(sPressed));
                Release();
                Step();
                break;
            case "drag":
                {
                    float dx, dy;
                    if (words.Count < 4 || !float.TryParse(words[2], out dx) || !float.TryParse(words[3], out dy)) { o.AppendLine("drag <path> <dx> <dy>"); break; }
                    GameObject go = FindOne(words[1], o);
                    if (go == null) break;
                    if (Camera.main == null) { o.AppendLine("no main camera"); break; }
                    Vector3 at = Camera.main.WorldToScreenPoint(go.transform.position);
                    o.AppendLine("dragged " + PathOf(go) + " from (" + (int)at.x + " " + (int)at.y + ")");
                    Drag(go, new Vector2(at.x, at.y), new Vector2(dx, dy));
                    Step();
                    break;
                }
            case "drop":
                {
                    float dx, dy;
                    if (words.Count < 5 || !float.TryParse(words[3], out dx) || !float.TryParse(words[4], out dy)) { o.AppendLine("drop <path> <target> <dx> <dy>"); break; }
                    GameObject go = FindOne(words[1], o);
                    GameObject target = go == null ? null : FindOne(words[2], o);
                    if (target == null) break;
                    o.AppendLine("dropped " + PathOf(go) + " on " + PathOf(target));
                    Drag(go, Vector2.zero, new Vector2(dx, dy), target);
                    Step();
                    break;
                }
            case "animevent":
                {
                    if (words.Count < 3) { o.AppendLine("animevent <path> <method>"); break; }
                    GameObject go = FindOne(words[1], o);
                    if (go == null) break;
                    o.AppendLine("animation event " + words[2] + " on " + PathOf(go));
                    go.SendMessage(words[2]);
                    Step();
                    break;
                }
            case "type":
                {
                    if (words.Count < 2) { o.AppendLine("type <path> <text>"); break; }
                    GameObject go = FindOne(words[1], o);
                    if (go == null) break;
                    UIInput input = go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
                    if (input == null) { o.AppendLine("no input on " + PathOf(go)); break; }
                    input.text = words.Count > 2 ? string.Join(" ", words.GetRange(2, words.Count - 2)) : "";
                    o.AppendLine("typed into " + PathOf(input.gameObject) + ": " + input.text);
                    Step();
                    break;
                }
            case "run":
                n = words.Count > 1 && int.TryParse(words[1], out n) ? n : 1;
                for (int i = 0; i < n && Step(); i++) { }
                break;
            case "wait":
            case "waitgone":
                {
                    if (words.Count < 2) { o.AppendLine(cmd + " <path> [frames]"); break; }
                    int max = words.Count > 2 && int.TryParse(words[2], out n) ? n : 900;
                    bool gone = cmd == "waitgone";
                    for (int i = 0; ; i++)
                    {
                        if ((Find(words[1]).Count == 0) == gone)
                        {
                            // One frame more, so that what just came up has started (Start) before the next command.
                            Step();
                            o.AppendLine(cmd + " " + words[1] + ": after " + i + " frames");
                            break;
                        }
                        if (i >= max) { o.AppendLine(cmd + " " + words[1] + ": not so after " + max + " frames"); break; }
                        if (!Step()) break;
                    }
                    break;
                }
            case "waittext":
                {
                    if (words.Count < 3) { o.AppendLine("waittext <path> <text> [frames]"); break; }
                    int max = words.Count > 3 && int.TryParse(words[3], out n) ? n : 900;
                    for (int i = 0; ; i++)
                    {
                        if (Find(words[1]).Exists(g => g.GetComponent<UILabel>() != null && g.GetComponent<UILabel>().text.Contains(words[2])))
                        {
                            Step();
                            o.AppendLine("waittext " + words[1] + ": after " + i + " frames");
                            break;
                        }
                        if (i >= max) { o.AppendLine("waittext " + words[1] + ": not so after " + max + " frames"); break; }
                        if (!Step()) break;
                    }
                    break;
                }
            case "waitstate":
                {
                    if (words.Count < 2) { o.AppendLine("waitstate <name> [frames]"); break; }
                    int max = words.Count > 2 && int.TryParse(words[2], out n) ? n : 900;
                    for (int i = 0; ; i++)
                    {
                        if (StateName() == words[1]) { Step(); o.AppendLine("state " + words[1] + " after " + i + " frames"); break; }
                        if (i >= max) { o.AppendLine("state is " + StateName() + ", not " + words[1] + ", after " + max + " frames"); break; }
                        if (!Step()) break;
                    }
                    break;
                }
            case "state":
                o.AppendLine("state " + StateName());
                break;
            case "show":
                Show(words.Count > 1 ? words[1] : null, o);
                break;
            case "key":
                {
                    KeyCode key;
                    if (words.Count < 2 || !Enum.TryParse(words[1], true, out key)) { o.AppendLine("key <" + string.Join("|", Enum.GetNames(typeof(KeyCode))) + ">"); break; }
                    Input.SetKey(key, true);
                    if (!Step()) break;
                    Input.SetKey(key, false);
                    Step();
                    break;
                }
            case "gui":
                if (words.Count > 2 && float.TryParse(words[1], out float gx) && float.TryParse(words[2], out float gy))
                {
                    GUI.Click = new Vector2(gx, gy);
                    if (!Step()) break;
                }
                Step();
                foreach (string d in GUI.Drawn) o.AppendLine(d);
                break;
            case "pause":
                Frame.Pause(true);
                Step();
                break;
            case "resume":
                Frame.Pause(false);
                Step();
                break;
            case "quit":
            case "exit":
                Quit();
                break;
            default:
                o.AppendLine("unknown command " + words[0] + " (help lists them)");
                break;
        }
        if (!Running && cmd != "quit" && cmd != "exit") o.AppendLine("the game has quit");
        return o.ToString();
    }

    /// <summary>Quits as a device does when the app is closed: OnApplicationQuit, then no more frames.</summary>
    public static void Quit()
    {
        if (!Running) return;
        Application.Quit();
        Step();
    }

    /// <summary>The name of the current game state, or "(none)".</summary>
    public static string StateName()
    {
        GameState s = GameState.Current;
        return s == null ? "(none)" : s.GetName();
    }

    // ---------------------------------------------------------------- frames

    /// <summary>Runs one frame, at the pace Speed asks, so that time in the game follows the clock as on a device.</summary>
    public static bool Step()
    {
        if (!Running) return false;
        Running = Frame.Step();
        // A request the game has sent is answered before the next frame, so that a reply comes after the same frames
        // however busy the machine is (a server that does not answer ends the request by the session's own timeouts).
        for (long t0 = Environment.TickCount64; NetworkBusy() && Environment.TickCount64 - t0 < 30000; ) Thread.Sleep(1);
        sFrames++;
        if (Speed > 0)
        {
            long due = (long)(sFrames * Frame.DeltaTime * 1000.0 / Speed);
            long now = sClock.ElapsedMilliseconds;
            // More than a second off either way (frames run at another Speed before) starts the pace again from now.
            if (Math.Abs(now - due) > 1000) sFrames = (long)(now * Speed / 1000.0 / Frame.DeltaTime);
            else if (due > now) Thread.Sleep((int)(due - now));
        }
        return Running;
    }

    static readonly FieldInfo sNetSession = typeof(NetworkLogic).GetField("mSession", BindingFlags.NonPublic | BindingFlags.Static);
    static readonly FieldInfo sNetQueue = typeof(NetworkLogic).GetField("mSessionQueue", BindingFlags.NonPublic | BindingFlags.Static);

    /// <summary>True while the game's network thread (NetworkLogic) has a request queued or on the wire; false once
    /// the reply waits for the game to take it, or the request has failed.</summary>
    static bool NetworkBusy()
    {
        Session s = (Session)sNetSession.GetValue(null);
        if (s != null) return s.State == SessionState.Processing || s.State == SessionState.Idle;
        System.Collections.Queue queue = (System.Collections.Queue)sNetQueue.GetValue(null);
        return queue != null && queue.Count > 0;
    }

    // ---------------------------------------------------------------- the boot scene

    /// <summary>
    /// The objects the boot scene holds, with their inspector values. They are built inactive and then woken in the
    /// order the game needs: Game first (its Awake sets the language that every resource path starts with), then the
    /// sound, the platform SDK bridge, the scene nodes and the UI root with UIMgr.
    /// </summary>
    static void BuildBootScene()
    {
        GameObject gameObj = Inactive("Game");
        GameObject sound = Inactive("Sound");
        GameObject platform = Inactive("PlatformUtil");
        GameObject scene = Inactive("Scene");
        GameObject sceneCamera = Inactive("Main Camera");
        GameObject uiRoot = Inactive("UIRoot");

        sceneCamera.tag = "MainCamera";
        sceneCamera.AddComponent<Camera>();

        GameObject uiCamera = new GameObject("Camera");
        uiCamera.transform.parent = uiRoot.transform;
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        // The scene input: a copy of every UI event (UICamera.genericEventHandler) goes on to the listeners that the
        // cameras and the home screen's state panel set.
        uiCamera.AddComponent<GameInputEx>();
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
        // The fonts (art) the scrolling texts read (UILabel.UIFonts): one blank font in each slot of the English list.
        UIFont font = Inactive("Font").AddComponent<UIFont>();
        for (int i = 0; i < game.fontList[1].fontArray.Length; i++) game.fontList[1].fontArray[i] = font;

        // Background music and UI sounds: blank clips, one for each kind the game plays.
        AudioSource source = sound.AddComponent<AudioSource>();
        PlayBackSound back = sound.AddComponent<PlayBackSound>();
        back.backAudioSource = source;
        back.backClipAry = Clips("Back", (int)PlayBackSound.BackSoundType.Count);
        PlayNormalSound normal = sound.AddComponent<PlayNormalSound>();
        foreach (FieldInfo f in typeof(PlayNormalSound).GetFields())
            if (!f.IsStatic && f.FieldType == typeof(AudioClip)) f.SetValue(normal, new AudioClip { name = f.Name });
        normal.building_TouchAry = Clips("Touch", 64);
        normal.ui_ControlAry = Clips("Control", 6);

        platform.AddComponent<PlatformUtil>();

        // The designers' battle emulator, placed only on request: GAME_BATTLE_EMULATOR = the rounds a press runs.
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_BATTLE_EMULATOR"), out int rounds) && rounds > 0) PlaceBattleEmulator(rounds);

        gameObj.SetActive(true);
        sound.SetActive(true);
        platform.SetActive(true);
        scene.SetActive(true);
        sceneCamera.SetActive(true);
        uiRoot.SetActive(true);
    }

    /// <summary>
    /// The battle emulator (BattleEmulator) with its inspector values: the main ship (Ship 10101 with its skill 9001) alone
    /// in slot 0 against deploy 901's raiders, a commander of level 1 with no battle eyes; its button runs rounds fights.
    /// </summary>
    static void PlaceBattleEmulator(int rounds)
    {
        BattleEmulator emulator = new GameObject("BattleEmulator").AddComponent<BattleEmulator>();
        emulator.round = rounds;
        emulator.headLine = "Ship 10101 against deploy 901, " + rounds + " rounds";
        EmulatorInfo info = emulator.emulatorInfo;
        info.monsterDeploy = 901;
        info.mainShip = new EmulatorMainShipInfo { ShipType = 10101, Attack = 80, Defence = 10, Shoot = 100, Speed = 100, Skills = new List<int> { 9001 } };
        for (int i = 0; i < info.troopID.Length; i++) info.troopID[i] = -1;
        info.eCommander = new EmulatorCommander { Level = 1, mSkillList = new List<EmulatorCommanderSkill>() };
        for (int i = 0; i < info.eCommander.eyes.Length; i++) info.eCommander.eyes[i] = new EmulatorBatEyeInfo();
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] a = new AudioClip[count];
        for (int i = 0; i < count; i++) a[i] = new AudioClip { name = name + i };
        return a;
    }

    // ---------------------------------------------------------------- input

    static GameObject sPressed;
    static UICamera.MouseOrTouch sTouch;

    /// <summary>As NGUI delivers a tap on an object: OnPress(true), OnPress(false), OnClick, each also to the generic event handler.</summary>
    public static void Click(GameObject go)
    {
        Press(go);
        Release();
    }

    /// <summary>A touch goes down on the object: OnPress(true), also to the generic event handler.</summary>
    static void Press(GameObject go)
    {
        sPressed = go;
        sTouch = new UICamera.MouseOrTouch();
        Deliver(go, "OnPress", true);
    }

    /// <summary>The touch on the pressed object ends where it began: OnPress(false), OnClick.</summary>
    static void Release()
    {
        GameObject go = sPressed;
        sPressed = null;
        Deliver(go, "OnPress", false);
        Deliver(go, "OnClick", null);
        sTouch = null;
    }

    static void Deliver(GameObject go, string method, object value)
    {
        UICamera.currentTouch = sTouch;
        try { Send(go, method, value); }
        finally { UICamera.currentTouch = null; }
    }

    /// <summary>As GameInput delivers a drag of a scene object: OnPress(true), OnDrag in 10 steps (a frame each),
    /// OnPress(false), OnDrop, all to the pressed object; or, for a drop on a UI target, OnDrop to the target with the
    /// dragged object.</summary>
    static void Drag(GameObject go, Vector2 pos, Vector2 move, GameObject target = null)
    {
        UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch { pos = pos };
        UICamera.currentTouch = touch;
        Send(go, "OnPress", true);
        for (int i = 0; i < 10; i++)
        {
            touch.delta = move / 10f;
            touch.pos += touch.delta;
            touch.dragStarted = true;
            UICamera.currentTouch = touch;
            Send(go, "OnDrag", touch.delta);
            UICamera.currentTouch = null;
            if (!Step()) return;
        }
        UICamera.currentTouch = touch;
        try
        {
            Send(go, "OnPress", false);
            if (target == null) Send(go, "OnDrop", null);
            else Send(target, "OnDrop", go);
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
            sb.Append(c);
            any = true;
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

    /// <summary>The active objects that match a path (see Help), in tree order.</summary>
    public static List<GameObject> Find(string path)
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

    static GameObject FindOne(string path, StringBuilder o)
    {
        List<GameObject> found = Find(path);
        if (found.Count == 0) { o.AppendLine("no active object at " + path); return null; }
        if (found.Count > 1) o.AppendLine(found.Count + " objects at " + path + "; the first is taken");
        return found[0];
    }

    /// <summary>The object's path from its root.</summary>
    public static string PathOf(GameObject go)
    {
        List<string> names = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    // ---------------------------------------------------------------- the tree

    static void Show(string path, StringBuilder o)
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
        if (tops.Count == 0) o.AppendLine("no active object at " + path);
        foreach (GameObject g in tops) Tree(g.transform, 0, o);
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
