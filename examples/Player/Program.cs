// The start: loads LoadScene and plays the game from typed commands on standard input, one per line,
// printing what the game logs and, after each command, what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 命令行入口
/// </summary>
public static class Program
{
    /// <summary>
    /// 每个操作之后走的帧数 (1 秒), 让动画和移动走完
    /// </summary>
    const int settleFrames = 60;

    const string usage =
@"Commands (one per line):
  click <path>              click a button, e.g. click Canvas/Btn_shop
  toggle <path> on|off      set a toggle
  swipe up|down|left|right  swipe on the screen
  key W|A|S|D|Escape        press a key
  tap | tap 2               tap the screen, or double-tap it (the shield)
  wait <frames> | <sec>s    let the game run, e.g. wait 30 or wait 2s
  text <path>               print a text, or all texts under a path
  scene                     print the active scene
  tree [path]               list the shown objects under a path
  map                       draw the maze (@ hero, G goal, # wall, o point, * star, $ coin)
  help                      this list
  quit                      leave";

    /// <summary>
    /// Snapshot of what the last Report printed: the active scene name, which Report compares to
    /// detect a scene change.
    /// </summary>
    static string lastScene = "";
    /// <summary>
    /// Panels shown at the last Report, compared by identity, so a destroyed panel and a new one
    /// with the same path count as different objects.
    /// </summary>
    static HashSet<GameObject> lastPanels = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
    /// <summary>
    /// Text components and their strings at the last Report, keyed by identity, so two texts with
    /// the same path are tracked apart.
    /// </summary>
    static Dictionary<Text, string> lastTexts = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
    static string lastLabel = "";
    static string lastCameraSize = "";

    /// <summary>
    /// Returns 0 on normal exit or help, and 2 on an unrecognised argument; "--data" with no value
    /// after it also falls through to the unknown-argument branch.
    /// </summary>
    public static int Main(string[] _args)
    {
        for (int i = 0; i < _args.Length; i++)
        {
            if (_args[i] == "--data" && i + 1 < _args.Length)
            {
                // The directory is made absolute and created before any scene loads, so the game's
                // saved data goes there from the first frame.
                string dir = Path.GetFullPath(_args[++i]);
                Directory.CreateDirectory(dir);
                Application.persistentDataPath = dir;
            }
            else if (_args[i] == "--help" || _args[i] == "-h")
            {
                Console.WriteLine("dotnet run --project examples/Player [-- --data DIR]");
                Console.WriteLine(usage);
                return 0;
            }
            else
            {
                Console.Error.WriteLine("unknown argument " + _args[i] + " (use --data DIR)");
                return 2;
            }
        }

        // Install must come before LoadScene so the sceneLoaded handler is subscribed when
        // LoadScene arrives and builds its objects.
        Scenes.Install();
        SceneManager.LoadScene("LoadScene");
        Scenes.Frames(settleFrames);
        // The first Report prints the whole starting screen, because every snapshot field is still
        // empty.
        Report();

        // Commands are echoed only when input comes from a file or pipe, so a transcript shows
        // each command before its output.
        bool echo = Console.IsInputRedirected;
        string line;
        // The loop ends on end of input, on "quit", or once the game itself asks to quit.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            if (echo)
            {
                Console.WriteLine("> " + line);
            }
            bool goOn = true;
            try
            {
                // An exception in a command is printed and goOn stays true, so the session
                // continues and Report still shows anything that changed before the throw.
                goOn = Run(line);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex);
            }
            if (!goOn)
            {
                break;
            }
            Report();
        }
        if (Application.quitRequested)
        {
            Console.WriteLine("(the game quit)");
        }
        return 0;
    }

    /// <summary>
    /// 执行一条命令; 返回 false 表示退出
    /// </summary>
    static bool Run(string _line)
    {
        // Splits into at most two pieces, the command word and everything after it, so paths keep
        // their spaces; the line is trimmed and non-empty here, so words[0] always exists.
        string[] words = _line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0].ToLowerInvariant();
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (command)
        {
            case "click":
                Act(Scenes.Click(rest));
                break;
            case "toggle":
                // The last space separates the state, so "toggle Canvas/Sound On on" gives path
                // "Canvas/Sound On" and state "on"; with no space cut is -1, state is empty and
                // the usage line prints.
                int cut = rest.LastIndexOf(' ');
                string state = cut < 0 ? string.Empty : rest.Substring(cut + 1).ToLowerInvariant();
                if (state != "on" && state != "off")
                {
                    Console.WriteLine("usage: toggle <path> on|off");
                    break;
                }
                Act(Scenes.SetToggle(rest.Substring(0, cut).Trim(), state == "on"));
                break;
            case "swipe":
                Act(Scenes.Swipe(rest));
                break;
            case "key":
                KeyCode key;
                // Parsing ignores case, but only the five keys listed in the usage line are
                // accepted.
                if (!Enum.TryParse(rest, true, out key) || (key != KeyCode.W && key != KeyCode.A && key != KeyCode.S && key != KeyCode.D && key != KeyCode.Escape))
                {
                    Console.WriteLine("usage: key W|A|S|D|Escape");
                    break;
                }
                Scenes.Key(key);
                // A key press cannot fail, so the game is always given the settle time.
                Act(true);
                break;
            case "tap":
                // Only an empty argument or "2" is accepted; "tap 2" sends two taps back to back.
                if (rest != string.Empty && rest != "2")
                {
                    Console.WriteLine("usage: tap | tap 2");
                    break;
                }
                Scenes.Tap();
                if (rest == "2")
                {
                    Scenes.Tap();
                }
                Act(true);
                break;
            case "wait":
                Wait(rest);
                break;
            case "text":
                PrintTexts(rest);
                break;
            case "scene":
                Console.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "tree":
                PrintTree(rest);
                break;
            case "map":
                PrintMap();
                break;
            case "help":
                Console.WriteLine(usage);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command (type help)");
                break;
        }
        return true;
    }

    /// <summary>
    /// 操作成功则让游戏走一会儿, 否则说明原因
    /// </summary>
    static void Act(bool _done)
    {
        // On failure no frames pass, so the game state is exactly as before the command.
        if (_done)
        {
            Scenes.Frames(settleFrames);
        }
        else
        {
            // Why holds the reason left by Usable or Fail, such as "Canvas/Btn_shop is not shown".
            Console.WriteLine("cannot: " + Scenes.Why);
        }
    }

    static void Wait(string _arg)
    {
        int frames;
        float seconds;
        // A trailing "s" selects seconds: "2s" runs Seconds(2); a bare "s" trims to an empty
        // string, fails both parses and prints usage. Negative values are rejected.
        if (_arg.EndsWith("s") && float.TryParse(_arg.TrimEnd('s'), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
        {
            Scenes.Seconds(seconds);
        }
        else if (int.TryParse(_arg, out frames) && frames >= 0)
        {
            Scenes.Frames(frames);
        }
        else
        {
            Console.WriteLine("usage: wait <frames> | wait <seconds>s");
        }
    }

    #region 显示
    /// <summary>
    /// 打印命令之后的变化: 场景, 打开/关闭的面板, 新出现或改变的文字
    /// </summary>
    static void Report()
    {
        string scene = SceneManager.GetActiveScene().name;
        // On a scene change both snapshots are cleared, so everything in the new scene prints as
        // new and nothing from the old scene prints as closed.
        if (scene != lastScene)
        {
            Console.WriteLine("== " + scene + " ==");
            lastScene = scene;
            lastPanels.Clear();
            lastTexts.Clear();
        }

        HashSet<GameObject> panels = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        Dictionary<Text, string> texts = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
        foreach (GameObject root in Scenes.Roots())
        {
            foreach (GameObject gObj in Scenes.Under(root))
            {
                // activeInHierarchy is false under a hidden parent, so whole hidden subtrees are
                // skipped.
                if (!gObj.activeInHierarchy)
                {
                    continue;
                }
                if (IsPanel(gObj))
                {
                    panels.Add(gObj);
                }
                Text text = Scenes.Get<Text>(gObj);
                // Empty texts and texts inside scrolling lists are left out, the latter so long
                // lists don't flood each report.
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && !InList(gObj))
                {
                    texts[text] = text.text;
                }
            }
        }

        foreach (GameObject gObj in lastPanels)
        {
            // A panel that compares equal to null, as a destroyed UnityEngine object does, is not
            // reported as closed.
            if (!panels.Contains(gObj) && gObj != null)
            {
                Console.WriteLine("- " + Scenes.Path(gObj));
            }
        }
        foreach (GameObject gObj in panels)
        {
            if (!lastPanels.Contains(gObj))
            {
                Console.WriteLine("+ " + Scenes.Path(gObj));
            }
        }
        foreach (KeyValuePair<Text, string> pair in texts)
        {
            string old;
            // Only new or changed strings print; a text that disappears prints nothing.
            if (!lastTexts.TryGetValue(pair.Key, out old) || old != pair.Value)
            {
                Console.WriteLine("  " + Scenes.Path(pair.Key.gameObject) + ": " + Quote(pair.Value));
            }
        }
        // The fresh sets replace the snapshots, so the next Report compares against this one.
        lastPanels = panels;
        lastTexts = texts;

        //OnGUI 画的文字 (FPS) 和主摄像机的大小 (放大镜)
        if (GUI.lastText != null)
        {
            // Only exact pure green or pure red get a colour tag; any other colour prints the
            // label alone.
            Color color = GUI.lastStyle.normal.textColor;
            string label = Quote(GUI.lastText) + (color == new Color(0, 1, 0) ? " (green)" : color == new Color(1, 0, 0) ? " (red)" : string.Empty);
            if (label != lastLabel)
            {
                Console.WriteLine("  GUI: " + label);
                lastLabel = label;
            }
        }
        Camera camera = Camera.main;
        // When there is no main camera the previous value is reused, so nothing prints until a
        // camera appears again.
        string cameraSize = camera == null ? lastCameraSize : Scenes.Path(camera.gameObject) + ": size " + camera.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture);
        if (cameraSize != lastCameraSize)
        {
            Console.WriteLine("  " + cameraSize);
            lastCameraSize = cameraSize;
        }
    }

    static bool IsPanel(GameObject _gObj)
    {
        // "(Clone)" is removed so instantiated prefabs match too: "ShopPanel(Clone)" is a panel,
        // as is "Mask".
        string name = _gObj.name.Replace("(Clone)", string.Empty);
        if (name.EndsWith("Panel") || name == "Mask")
        {
            return true;
        }
        Transform parent = _gObj.transform.parent;
        // A "BG_" object counts only directly under a panel, so "BG_success" under "EndPanel" is
        // one but "BG_star" under "Canvas" is not.
        return name.StartsWith("BG_") && parent != null && parent.name.EndsWith("Panel");
    }

    /// <summary>
    /// 滚动列表里的物体 (关卡按钮, 商品) 的文字不自动打印, 用 text 命令查看
    /// </summary>
    static bool InList(GameObject _gObj)
    {
        // Checks every ancestor, not just the parent, for the name "Content".
        for (Transform t = _gObj.transform.parent; t != null; t = t.parent)
        {
            if (t.name == "Content")
            {
                return true;
            }
        }
        return false;
    }

    static string Quote(string _text)
    {
        // Newlines become a literal backslash-n so each printed text stays on one line.
        return "\"" + _text.Replace("\n", "\\n") + "\"";
    }

    static void PrintTexts(string _path)
    {
        GameObject gObj = Scenes.Find(_path);
        if (gObj == null)
        {
            Console.WriteLine("no object " + _path);
            return;
        }
        int count = 0;
        foreach (GameObject under in Scenes.Under(gObj))
        {
            Text text = Scenes.Get<Text>(under);
            // The named object itself is printed even when hidden; objects under it only when
            // shown. Empty strings print here, unlike in Report.
            if (text != null && (under == gObj || under.activeInHierarchy))
            {
                Console.WriteLine(Scenes.Path(under) + ": " + Quote(text.text));
                count++;
            }
        }
        if (count == 0)
        {
            Console.WriteLine("no text under " + _path);
        }
    }

    static void PrintTree(string _path)
    {
        // With no path every shown root is listed two levels deep (depth 0 and 1); with a path the
        // tree goes to depth 3.
        if (_path.Length == 0)
        {
            foreach (GameObject root in Scenes.Roots())
            {
                if (root.activeInHierarchy)
                {
                    PrintTree(root, 0, 1);
                }
            }
            return;
        }
        GameObject gObj = Scenes.Find(_path);
        if (gObj == null)
        {
            Console.WriteLine("no object " + _path);
            return;
        }
        // A hidden target is still listed and marked "(hidden)", while its hidden children are
        // not.
        PrintTree(gObj, 0, 3);
    }

    static void PrintTree(GameObject _gObj, int _depth, int _maxDepth)
    {
        List<GameObject> shown = new List<GameObject>();
        foreach (GameObject child in Scenes.Children(_gObj))
        {
            if (child.activeInHierarchy)
            {
                shown.Add(child);
            }
        }
        string line = new string(' ', _depth * 2) + _gObj.name + Describe(_gObj);
        if (!_gObj.activeInHierarchy)
        {
            line += " (hidden)";
        }
        // At the depth limit the count of shown children is appended so the reader knows there is
        // more to list with a deeper path.
        if (_depth == _maxDepth && shown.Count > 0)
        {
            line += " (+" + shown.Count + ")";
        }
        Console.WriteLine(line);
        if (_depth < _maxDepth)
        {
            //同名物体多于 3 个时合成一行
            Dictionary<string, int> counts = new Dictionary<string, int>();
            // Counts shown children by name; with five children named "item" one line "item x5"
            // prints and none of them is expanded, while a name used three times prints each child
            // in full.
            foreach (GameObject child in shown)
            {
                int n;
                counts.TryGetValue(child.name, out n);
                counts[child.name] = n + 1;
            }
            HashSet<string> printed = new HashSet<string>();
            foreach (GameObject child in shown)
            {
                if (counts[child.name] > 3)
                {
                    if (printed.Add(child.name))
                    {
                        Console.WriteLine(new string(' ', (_depth + 1) * 2) + child.name + Describe(child) + " x" + counts[child.name]);
                    }
                    continue;
                }
                PrintTree(child, _depth + 1, _maxDepth);
            }
        }
    }

    /// <summary>
    /// 画出地图 (游戏画面的文字版): 地图数组, 再叠上拾取物和主角
    /// </summary>
    static void PrintMap()
    {
        // mapArray is indexed [row][column]; rows may differ in length and each is handled by its
        // own length.
        int[][] mapArray = Singleton<BaseConfigs>.GetInstance().mapArray;
        if (mapArray == null || mapArray.Length == 0)
        {
            Console.WriteLine("no map");
            return;
        }
        // y_change_num flips the world y axis into a row index; see Put.
        float yChange = Singleton<BaseConfigs>.GetInstance().y_change_num;
        char[][] cells = new char[mapArray.Length][];
        // These bounds enclose every cell whose code is not 5001, and the drawing keeps a one-cell
        // margin around them.
        int top = int.MaxValue, bottom = -1, left = int.MaxValue, right = -1;
        for (int i = 0; i < mapArray.Length; i++)
        {
            cells[i] = new char[mapArray[i].Length];
            for (int j = 0; j < mapArray[i].Length; j++)
            {
                cells[i][j] = Cell(mapArray[i][j]);
                if (mapArray[i][j] != 5001)
                {
                    top = Math.Min(top, i);
                    bottom = Math.Max(bottom, i);
                    left = Math.Min(left, j);
                    right = Math.Max(right, j);
                }
            }
        }
        foreach (GameObject root in Scenes.Roots())
        {
            foreach (GameObject gObj in Scenes.Under(root))
            {
                // Only clones of the three trigger prefabs get a mark, matched by exact name;
                // hidden ones are skipped.
                char mark = gObj.name == "4001(Clone)" ? 'o' : gObj.name == "4002(Clone)" ? '*' : gObj.name == "4003(Clone)" ? '$' : ' ';
                if (mark != ' ' && gObj.activeInHierarchy)
                {
                    Put(cells, gObj.transform.position, yChange, mark);
                }
            }
        }
        GameObject player = Singleton<BaseConfigs>.GetInstance().player_gameObject;
        // The hero is drawn after the pickups, so it wins a shared cell, and only in GameScene.
        if (player != null && player.activeInHierarchy && SceneManager.GetActiveScene().name == "GameScene")
        {
            Put(cells, player.transform.position, yChange, '@');
        }
        // If every cell is 5001, bottom is still -1 and the whole array is printed, taking its
        // width from the first row.
        if (bottom < 0)
        {
            top = 0;
            left = 0;
            bottom = mapArray.Length - 1;
            right = mapArray[0].Length - 1;
        }
        for (int i = Math.Max(0, top - 1); i <= Math.Min(mapArray.Length - 1, bottom + 1); i++)
        {
            // last is clamped to this row's length and Math.Max(0, ...) keeps the count from going
            // negative when a short row ends before first.
            int last = Math.Min(cells[i].Length - 1, right + 1);
            int first = Math.Max(0, left - 1);
            Console.WriteLine(new string(cells[i], first, Math.Max(0, last - first + 1)));
        }
        Console.WriteLine("@ hero  G goal  # wall  . free  o point  * star  $ coin  > speed  / bounce  T teleport  = moving wall  E electric wall  X spike wall  C cannon  M monster  B box  F follower  ? other");
    }

    static void Put(char[][] _cells, Vector3 _pos, float _yChange, char _mark)
    {
        // Row is y_change_num minus y and column is x, each rounded: with y_change_num 10 and
        // position (3.2, 7.6) the mark lands at row round(2.4) = 2, column 3. Positions outside
        // the array are dropped.
        int i = (int)Math.Round(_yChange - _pos.y);
        int j = (int)Math.Round(_pos.x);
        if (i >= 0 && i < _cells.Length && j >= 0 && j < _cells[i].Length)
        {
            _cells[i][j] = _mark;
        }
    }

    static char Cell(int _code)
    {
        // The range is tested before the switch, so every code from 53010101 to 53010120 prints as
        // 'T'.
        if (_code >= 53010101 && _code <= 53010120)
        {
            return 'T';
        }
        switch (_code)
        {
            case 5001:
                return '#';
            case 5000:
            case 1000:
                return '.';
            case 99999:
                return 'G';
            case 5012:
                return '>';
            case 5015:
            case 5016:
            case 5017:
            case 5018:
                return '/';
            case 5023:
            case 5024:
                return '=';
            case 500201:
            case 500202:
            case 500203:
            case 500204:
                return 'E';
            case 5003:
            case 5004:
            case 5005:
            case 5006:
            case 5007:
                return 'X';
            case 5008:
            case 5009:
            case 5010:
            case 5011:
                return 'C';
            case 5013:
            case 5014:
                return 'M';
            case 5019:
                return 'B';
            case 5020:
                return 'F';
            // Any code not listed, including those the legend does not name, prints as '?'.
            default:
                return '?';
        }
    }

    static string Describe(GameObject _gObj)
    {
        string s = string.Empty;
        // Appends one tag per MonoBehaviour in component order; components from other assemblies
        // that are neither Button, Toggle nor Text add nothing.
        foreach (MonoBehaviour mb in _gObj.GetComponents<MonoBehaviour>())
        {
            Button button = mb as Button;
            Toggle toggle = mb as Toggle;
            Text text = mb as Text;
            if (button != null)
            {
                // A button reads "off" when it is disabled or not interactable, the same test
                // Usable applies before a click.
                s += button.enabled && button.interactable ? " [button]" : " [button: off]";
            }
            else if (toggle != null)
            {
                s += toggle.isOn ? " [toggle on]" : " [toggle off]";
            }
            else if (text != null)
            {
                s += " " + Quote(text.text);
            }
            else if (mb.GetType().Assembly == typeof(MainUICtrl).Assembly)
            {
                s += " {" + mb.GetType().Name + "}";
            }
        }
        return s;
    }
    #endregion
}
