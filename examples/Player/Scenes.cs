// The host's part of the game: builds each scene as its asset would on SceneManager.sceneLoaded, sets up the
// prefab assets whose components no script fetches, and feeds the player's input (clicks, toggles, swipes,
// keys, taps) frame by frame. The start (Program.cs) and the tests use it alike.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 场景与预制体的搭建, 以及玩家输入
/// </summary>
public static class Scenes
{
    /// <summary>
    /// 音效预制体 (Prefab/Sound/...)
    /// </summary>
    static readonly string[] soundNames =
    {
        "ClickBtn", "bgm", "Congratulation", "DiePanel", "DieSound", "DieSound_han", "EatStar", "Hit5015", "HuoPao",
        "LuckDrawBgm", "Sound_money", "Success", "UIGetStar_1", "UIGetStar_2", "UIGetStar_3", "UseShield",
    };

    /// <summary>
    /// 带触发器的拾取物和尖刺预制体 (Prefab/SceneObj/...)
    /// </summary>
    static readonly string[] triggerNames = { "4001", "4002", "4003", "5021" };

    /// <summary>
    /// 屏幕中心, 滑动与点击的起点
    /// </summary>
    static readonly Vector3 screenCentre = new Vector3(540, 960, 0);

    /// <summary>
    /// 滑动的距离 (像素), 大于 PlayerCtrl 的 slideDis
    /// </summary>
    const float swipeDistance = 100f;

    /// <summary>
    /// 两次按下之间至少间隔的帧数, 免得连续滑动被当作双击 (PlayerCtrl 双击 0.2 秒)
    /// </summary>
    const int pressGapFrames = 15;

    /// <summary>
    /// Starts far in the past so the first swipe never waits for the press gap.
    /// </summary>
    static int lastPressFrame = -1000;

    /// <summary>
    /// 最后一次操作失败的原因
    /// </summary>
    public static string Why { get; private set; } = "";

    /// <summary>
    /// 设置预制体并订阅场景加载 (每次 Engine.Reset 之后调用一次)
    /// </summary>
    public static void Install()
    {
        // Resets input state and the failure reason, since Install runs again after each engine
        // reset.
        lastPressFrame = -1000;
        Why = "";
        SetUpPrefabs();
        // Removing before adding keeps one subscription even when Install is called more than
        // once.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// 载入场景 (在下一帧结束时生效) 并走一帧
    /// </summary>
    public static void Load(string _sceneName)
    {
        // Frames(1) steps the frame in which the load completes, so the new scene has been built
        // by sceneLoaded on return.
        SceneManager.LoadScene(_sceneName);
        Frames(1);
    }

    #region 预制体
    static void SetUpPrefabs()
    {
        //广告对象: AdManager, SdksManager, PurchaseManager
        GameObject adObj = Prefab("Prefab/AdObj");
        // Each ad-id list gets exactly one entry, set on the prefab asset so every instance
        // carries the same values.
        AdManager adManager = adObj.AddComponent<AdManager>();
        adManager.googleAppId_Android = "ca-app-pub-test~app1";
        adManager.mobVideos_Android = new List<string> { "ca-app-pub-test/video1" };
        adManager.mobInterstitials_Android = new List<string> { "ca-app-pub-test/page1" };
        adManager.mobBanner_Android = new List<string> { "ca-app-pub-test/banner1" };
        adManager.fbVideos_Android = new List<string> { "fb-test/video1" };
        adManager.fbInterstitials_Android = new List<string> { "fb-test/page1" };
        adManager.fbBanner_Android = new List<string> { "fb-test/banner1" };
        adObj.AddComponent<SdksManager>();
        adObj.AddComponent<PurchaseManager>();

        //玩家: 标签和触发器
        GameObject player = Prefab("Prefab/Player/1111");
        player.tag = "Player";
        // The player's square trigger is 0.8 units wide; pickups and spikes get 0.6.
        Trigger(player, 0.8f);

        //拾取物和尖刺: 触发器
        foreach (string _name in triggerNames)
        {
            Trigger(Prefab("Prefab/SceneObj/" + _name), 0.6f);
        }

        //齿轮: 上下浮动
        Prefab("Prefab/SceneObj/4001").AddComponent<Prop_ciLun>();

        //音效: AudioSource 和 SoundCtrl
        foreach (string _name in soundNames)
        {
            GameObject sound = Prefab("Prefab/Sound/" + _name);
            AudioSource source = sound.AddComponent<AudioSource>();
            // The "as" cast yields a null clip when no AudioClip exists at Sound/<name>.
            source.clip = Resources.Load("Sound/" + _name, typeof(AudioClip)) as AudioClip;
            sound.AddComponent<SoundCtrl>();
        }

        //提示面板: 默认隐藏
        GameObject someTip = Prefab("Prefab/UI/SomeTipPanel");
        someTip.AddComponent<SomeTipPanelCtrl>();
        // The prefab itself is hidden, so each instance starts hidden until code shows it.
        someTip.SetActive(false);
    }

    static GameObject Prefab(string _path)
    {
        // Returns null when the path is missing or the asset is not a GameObject.
        return Resources.Load(_path) as GameObject;
    }

    static void Trigger(GameObject _gObj, float _size)
    {
        BoxCollider2D box = _gObj.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(_size, _size);
    }
    #endregion

    #region 场景
    /// <summary>
    /// Scenes with any other name get no objects built.
    /// </summary>
    static void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        switch (_scene.name)
        {
            case "LoadScene":
                BuildLoadScene();
                break;
            case "MainScene":
                BuildMainScene();
                break;
            case "ProgressScene":
                BuildProgressScene();
                break;
            case "GameScene":
                BuildGameScene();
                break;
        }
    }

    /// <summary>
    /// 载入界面
    /// </summary>
    static void BuildLoadScene()
    {
        GameObject camera = MakeCamera();
        camera.AddComponent<LoadCameraSize>();

        GameObject canvas = Ui("Canvas", null, true);
        Button btnStart = Ui("Btn_start", canvas, false, typeof(Button)).GetComponent<Button>();
        Ui("ExitGamePanel", canvas, false, typeof(ExitGamePanelCtrl));

        // MapList is a root object, hidden before LoadMapCtrl is added, so that script wakes only
        // when the list is shown.
        GameObject mapList = new GameObject("MapList");
        mapList.SetActive(false);
        mapList.AddComponent<LoadMapCtrl>();

        // LoadUICtrl is added after the objects it refers to exist; its fields are set after
        // AddComponent, so under UnityEngine's usual order they are in place for Start but not for
        // Awake.
        LoadUICtrl loadUI = canvas.AddComponent<LoadUICtrl>();
        loadUI.mapList = mapList;
        loadUI.btn_start = btnStart;
    }

    /// <summary>
    /// 主界面
    /// </summary>
    static void BuildMainScene()
    {
        MakeCamera();

        GameObject canvas = Ui("Canvas", null, true);
        Ui("ShopPanel", canvas, false, typeof(ShopPanelCtrl));
        GameObject levelModel = Ui("LevelModelPanel", canvas, false, typeof(LevelModelPanelCtrl));
        // Here LevelStartPanel sits inside LevelModelPanel and wakes only when both are shown; in
        // GameScene it sits directly under the canvas.
        Ui("LevelStartPanel", levelModel, false, typeof(LevelStartPanelCtrl));
        Ui("OptionPanel", canvas, false, typeof(OptionPanelCtrl));
        Ui("OpenBoxPanel", canvas, false, typeof(OpenBoxPanelCtrl));
        Ui("LuckDrawPanel", canvas, false, typeof(LuckDrawPanelCtrl));
        Ui("CongratulationsPanel", canvas, false, typeof(CongratulationsPanelCtrl));
        Ui("GetPanel", canvas, false, typeof(GetPanelCtrl));
        Ui("TipPanel", canvas, false, typeof(TipPanelCtrl));
        Ui("SomeTipPanel", canvas, false, typeof(SomeTipPanelCtrl));
        // TaskPanel and Mask carry no scripts; they exist for lookups and for Program's panel
        // tracking.
        Ui("TaskPanel", canvas, false);
        Ui("Mask", canvas, false);

        // MainUICtrl goes on last, so every panel above already exists when it wakes.
        canvas.AddComponent<MainUICtrl>();
    }

    /// <summary>
    /// 过渡场景
    /// </summary>
    static void BuildProgressScene()
    {
        MakeCamera();

        GameObject canvas = Ui("Canvas", null, true);
        canvas.AddComponent<ProgressCtrl>();
    }

    /// <summary>
    /// 游戏场景
    /// </summary>
    static void BuildGameScene()
    {
        GameObject camera = MakeCamera();
        camera.AddComponent<CameraOrthographicSize>();
        ShowFPS fps = camera.AddComponent<ShowFPS>();
        // The font is assigned after AddComponent; a missing font asset leaves m_fobj null.
        fps.m_fobj = Resources.Load("Font/Arial", typeof(Font)) as Font;

        GameObject canvas = Ui("Canvas", null, true);

        //道具栏: 护盾进度, 磁铁, 免费护盾默认隐藏
        GameObject daoJu = Ui("List_daoJu", canvas, true);
        Ui("BG_shieldProgress", daoJu, false);
        Ui("BG_magnet", daoJu, false);
        Ui("BG_shield", daoJu, false);

        //星星: 吃到后显示
        GameObject star = Ui("BG_star", canvas, true);
        for (int i = 1; i <= 3; i++)
        {
            // Each Star_i is shown with a hidden "item" child, which is then revealed when its
            // star is eaten.
            Ui("item", Ui("Star_" + i, star, true), false);
        }

        //结算界面
        GameObject endPanel = Ui("EndPanel", canvas, false, typeof(EndPanelCtrl));
        GameObject success = Ui("BG_success", endPanel, true);
        foreach (string _btnName in new[] { "Btn_nextLevel", "Btn_home", "Btn_again" })
        {
            GameObject btn = Ui(_btnName, success, false, typeof(Button), typeof(Animator));
            // Both components start disabled, so Click reports these buttons as not clickable
            // until game code enables them.
            btn.GetComponent<Button>().enabled = false;
            btn.GetComponent<Animator>().enabled = false;
        }
        GameObject icon = Ui("Icon", success, true, typeof(Image));
        Ui("Text_addDis", icon, false, typeof(Text));
        GameObject endStar = Ui("BG_start", success, true);
        for (int i = 1; i <= 3; i++)
        {
            Ui("star_up", Ui("Star_" + i, endStar, true), false);
        }
        GameObject jieSuan = Ui("BG_jieSuan", endPanel, true);
        Ui("Btn_luckDraw", jieSuan, false, typeof(Button));

        Ui("PausePanel", canvas, false, typeof(PausePanelCtrl));
        Ui("LevelStartPanel", canvas, false, typeof(LevelStartPanelCtrl));
        Ui("CountDownPanel", canvas, false, typeof(CountDownCtrl));
        Ui("NewPlayerPanel", canvas, false, typeof(NewPlayerPanelCtrl));
        Ui("SomeTipPanel", canvas, false, typeof(SomeTipPanelCtrl));

        // GameUICtrl is added after the whole canvas tree exists, and the Map root with MapCtrl
        // after that.
        canvas.AddComponent<GameUICtrl>();

        GameObject map = new GameObject("Map");
        map.AddComponent<MapCtrl>();
    }

    static GameObject MakeCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// 界面物体: 先定好显隐, 再挂组件 (隐藏的物体在显示时才 Awake)
    /// </summary>
    static GameObject Ui(string _name, GameObject _parent, bool _active, params Type[] _components)
    {
        // A RectTransform is used so UI code finds one on every object built here.
        GameObject gObj = new GameObject(_name, typeof(RectTransform));
        gObj.SetActive(_active);
        if (_parent != null)
        {
            // worldPositionStays false keeps the local transform unchanged when parenting.
            gObj.transform.SetParent(_parent.transform, false);
        }
        foreach (Type t in _components)
        {
            gObj.AddComponent(t);
        }
        return gObj;
    }
    #endregion

    #region 查找
    /// <summary>
    /// 按路径 ("Canvas/ShopPanel/BG") 从当前场景的根物体找物体 (同名时先找显示的); 不会创建物体
    /// </summary>
    public static GameObject Find(string _path)
    {
        // Outer spaces and slashes are trimmed, so "/Canvas/" means "Canvas"; an empty path gives
        // an empty first part and returns null.
        string[] parts = _path.Trim().Trim('/').Split('/');
        if (parts[0].Length == 0)
        {
            return null;
        }
        return Walk(Roots(), parts, 0);
    }

    static GameObject Walk(IList<GameObject> _level, string[] _parts, int _index)
    {
        // Two passes per level: shown matches first, then hidden ones. Under a hidden parent
        // nothing is shown, so its children are found in the hidden pass.
        foreach (bool active in new[] { true, false })
        {
            foreach (GameObject gObj in _level)
            {
                if (gObj.name != _parts[_index] || gObj.activeInHierarchy != active)
                {
                    continue;
                }
                if (_index == _parts.Length - 1)
                {
                    return gObj;
                }
                // If a same-named object has no match below it, the search backtracks to the next
                // candidate rather than failing.
                GameObject found = Walk(Children(gObj), _parts, _index + 1);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 当前场景的根物体 (含 DontDestroyOnLoad 之外的)
    /// </summary>
    public static List<GameObject> Roots()
    {
        // Copies the active scene's root objects, so other loaded scenes and objects moved by
        // DontDestroyOnLoad are not included.
        return new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects());
    }

    public static List<GameObject> Children(GameObject _gObj)
    {
        List<GameObject> list = new List<GameObject>();
        // The children are copied into a new list, so a caller can change the hierarchy while
        // looping over the result.
        foreach (Transform child in _gObj.transform)
        {
            list.Add(child.gameObject);
        }
        return list;
    }

    /// <summary>
    /// 物体从根开始的路径
    /// </summary>
    public static string Path(GameObject _gObj)
    {
        // Names are joined with "/" from the root down; with same-named siblings, Find on this
        // path may return a different sibling.
        string path = _gObj.name;
        for (Transform t = _gObj.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// 某物体下 (含自身) 的所有物体, 先序
    /// </summary>
    public static List<GameObject> Under(GameObject _gObj)
    {
        List<GameObject> list = new List<GameObject>();
        Collect(_gObj, list);
        return list;
    }

    static void Collect(GameObject _gObj, List<GameObject> _list)
    {
        // Pre-order: each object comes before its children, in child order, to any depth.
        _list.Add(_gObj);
        foreach (GameObject child in Children(_gObj))
        {
            Collect(child, _list);
        }
    }

    /// <summary>
    /// 不添加组件地取组件 (占位物体的 GetComponent 会添加)
    /// </summary>
    public static T Get<T>(GameObject _gObj) where T : Component
    {
        T[] all = _gObj.GetComponents<T>();
        return all.Length > 0 ? all[0] : null;
    }

    /// <summary>
    /// 路径上物体的文字 (无则 null)
    /// </summary>
    public static string TextOf(string _path)
    {
        GameObject gObj = Find(_path);
        Text text = gObj == null ? null : Get<Text>(gObj);
        return text == null ? null : text.text;
    }
    #endregion

    #region 输入
    /// <summary>
    /// 点击按钮: 物体显示, 按钮可用且可交互时调用 onClick
    /// </summary>
    public static bool Click(string _path)
    {
        Button button = Usable<Button>(_path, "button");
        if (button == null)
        {
            return false;
        }
        // onClick is invoked directly, so no pointer events or frames are involved; the game
        // reacts in later frames.
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// 设置开关
    /// </summary>
    public static bool SetToggle(string _path, bool _isOn)
    {
        Toggle toggle = Usable<Toggle>(_path, "toggle");
        if (toggle == null)
        {
            return false;
        }
        // Setting isOn to the value it already has changes nothing, and onValueChanged fires only
        // on an actual change.
        toggle.isOn = _isOn;
        return true;
    }

    /// <summary>
    /// 路径上显示着, 可用且可交互的按钮或开关 (否则 null, 原因在 Why)
    /// </summary>
    static T Usable<T>(string _path, string _kind) where T : Selectable
    {
        GameObject gObj = Find(_path);
        T control = gObj == null ? null : Get<T>(gObj);
        // Reasons are checked in order: missing object, wrong component, hidden, then disabled or
        // not interactable; an empty Why means the control is usable.
        Why = gObj == null ? "no object " + _path
            : control == null ? _path + " is not a " + _kind
            : !gObj.activeInHierarchy ? _path + " is not shown"
            : !control.enabled || !control.interactable ? _path + " is not clickable now"
            : "";
        return Why == "" ? control : null;
    }

    /// <summary>
    /// 滑动 (up/down/left/right): 按下, 按住移动, 松开, 各一帧
    /// </summary>
    public static bool Swipe(string _dir)
    {
        Vector3 delta;
        switch (_dir.Trim().ToLowerInvariant())
        {
            case "up":
                // The pointer ends 100 px from the centre: "up" moves to (540, 1060).
                delta = new Vector3(0, swipeDistance, 0);
                break;
            case "down":
                delta = new Vector3(0, -swipeDistance, 0);
                break;
            case "left":
                delta = new Vector3(-swipeDistance, 0, 0);
                break;
            case "right":
                delta = new Vector3(swipeDistance, 0, 0);
                break;
            default:
                return Fail("swipe up, down, left or right");
        }
        // The swipe takes at least three frames: any gap wait, a press frame, a frame held at the
        // end point, and a release frame.
        WaitPressGap();
        Press(screenCentre);
        Input.SetMouse(screenCentre + delta, false, true, false);
        Frames(1);
        Input.SetMouse(screenCentre + delta, false, false, true);
        Frames(1);
        // Why is cleared because a successful swipe leaves no failure to report.
        Why = "";
        return true;
    }

    /// <summary>
    /// 点击屏幕中心: 按下一帧, 松开一帧
    /// </summary>
    public static void Tap()
    {
        // Tap skips WaitPressGap, so the two presses of "tap 2" are only two frames apart.
        Press(screenCentre);
        Input.SetMouse(screenCentre, false, false, true);
        Frames(1);
    }

    /// <summary>
    /// 按键一帧
    /// </summary>
    public static void Key(KeyCode _key)
    {
        Input.PressKey(_key);
        Frames(1);
    }

    static void Press(Vector3 _pos)
    {
        Input.SetMouse(_pos, true, true, false);
        // Records the frame about to be stepped as the press frame, the number WaitPressGap
        // measures from.
        lastPressFrame = Time.frameCount + 1;
        Frames(1);
    }

    static void WaitPressGap()
    {
        // With lastPressFrame 101 this steps until Time.frameCount reaches 115, so the next press
        // lands on frame 116, 15 after the last. It also stops once the game quits.
        while (Time.frameCount + 1 - lastPressFrame < pressGapFrames && !Application.quitRequested)
        {
            Frames(1);
        }
    }

    /// <summary>
    /// 走 n 帧 (退出后不再走)
    /// </summary>
    public static void Frames(int _n)
    {
        // Zero or negative counts step nothing, and stepping stops as soon as the game asks to
        // quit.
        for (int i = 0; i < _n && !Application.quitRequested; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// 走够若干秒的帧
    /// </summary>
    public static void Seconds(float _seconds)
    {
        // Assumes 60 frames per second: 2 seconds gives ceil(119.999) = 120 frames and 0 gives
        // none. The 0.001 keeps a float product just above a whole number from adding an extra
        // frame.
        Frames((int)Math.Ceiling(_seconds * 60f - 0.001f));
    }

    static bool Fail(string _why)
    {
        Why = _why;
        return false;
    }
    #endregion
}
