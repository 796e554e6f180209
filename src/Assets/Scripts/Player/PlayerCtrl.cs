/*
 * Moves the player one grid cell at a time across the shared BaseConfigs map, from a touch/mouse
 * swipe (plus W/A/S/D keys off Android), and runs shields, pickups, death and respawn. A swipe
 * sets a direction in ChangeMoveConfigs, and Operation then reads the type of the next cell: it
 * stops, hurts, or starts a Move coroutine. Each Move ends by calling Operation again, so a slide
 * is a chain of single-cell moves that runs until a blocking cell sets isMoveing false.
 * UpdateMapHW keeps mapArray/mapObjects in step with the player's cell, and lastHW records where
 * each swipe began so FuHuoChange can put the player back after a shielded hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grid state lives in high (row) and wide (column); the matching world position is always (wide,
/// y_change_num - high), so a smaller row index is higher on screen.
/// </summary>
public class PlayerCtrl : MonoBehaviourBase
{
    private bool isAndroid; //是否安卓平台 默认构建为false
    /// <summary>
    /// Cleared by each accepted swipe and set again on mouse/touch release, so one press produces
    /// at most one move.
    /// </summary>
    private bool isCanTouchScreen = true;
    /// <summary>
    /// Current direction; DEFAULT means idle. PlayAnimation, PlayEffect, Move and
    /// DetectionMoveAround all branch on it.
    /// </summary>
    private MoveType _moveType = MoveType.DOWN;
    private int mapType; //整个地图的类别
    /// <summary>
    /// True while a chain of Move coroutines is running; Move plays its landing effects only when
    /// the last Operation leaves this false.
    /// </summary>
    private bool isMoveing = false;
    /// <summary>
    /// False while sliding, which blocks new swipes in Control and KeyControl until Operation stops
    /// on a blocking cell.
    /// </summary>
    private bool isCanMove = true;
    private bool isChuanSong = false; //是否是按传送门移动
    /// <summary>
    /// Row index into mapArray; moving UP subtracts 1, moving DOWN adds 1.
    /// </summary>
    [HideInInspector]
    public int high;
    /// <summary>
    /// Column index into mapArray; moving LEFT subtracts 1, moving RIGHT adds 1.
    /// </summary>
    [HideInInspector]
    public int wide;
    private int highChangeIndex; //高度 位置变化值
    private int wideChangeIndex; //宽度 位置变化值
    private bool isCanHit = true; //是否能碰撞
    private GameObject item_gameObject;
    private float moveSpeed = 2f;
    private float pt_moveSpeed = 2f; //普通移动速度
    private float tanShe_moveSpeed = 30f; //弹射移动速度
    private float minDis = 2.5f; //判定吃到 星星 最小距离
    private GameObject followGameObject; //所在的平台
    private GameUICtrl _gameUICtrl;
    private TouchMoveDir moveDir;
    private float lastClickTime = 0;
    /// <summary>
    /// History of the {high, wide} cell at the start of every swipe, newest last; IsCanFuHuo
    /// searches it backwards to pick a respawn cell.
    /// </summary>
    private List<int[]> lastHW = new List<int[]>();
    private ParticleSystem huDunEffect;
    private SpriteRenderer spriteRenderer;
    private GameObject effectList;
    private GameObject smokeWhite_L, smokeWhite_R, smokeWhite_B, smokeWhite_T; //移动方向对应的特效
    private List<Sprite> animationSprites = new List<Sprite>();
    private List<Sprite> move_leftSprites = new List<Sprite>();
    private List<Sprite> move_rightSprites = new List<Sprite>();
    private List<Sprite> move_upSprites = new List<Sprite>();
    private List<Sprite> move_downSprites = new List<Sprite>();
    private Button btn_huDun;
    private SpriteRenderer sprR_shield;
    /// <summary>
    /// Frame counter for PlayAnimationInvoke; it is not reset on direction change and wraps once it
    /// reaches the list length.
    /// </summary>
    private int ani_sprite_index = 0;
    private float slideDis = 20f; //滑动距离
    /// <summary>
    /// Row and column offsets that, combined pairwise, cover the 3x3 block around a candidate
    /// respawn cell, the cell itself included.
    /// </summary>
    private int[] fuHuoHWAround = new int[3] { -1, 0, 1 }; //复活寻找附近的格子
    private bool isCanReturnPos = true;
    /// <summary>
    /// Index into lastHW chosen by IsCanFuHuo; it keeps its previous value when a search finds no
    /// entry.
    /// </summary>
    private int canReturnPosIndex = 0;
    private Vector2 deltaDir;

    private void Start()
    {
        // Publishes this object as the player through the shared BaseConfigs instance.
        Singleton<BaseConfigs>.GetInstance().player_gameObject = this.gameObject;
        _gameUICtrl = GameObject.Find("Canvas").GetComponent<GameUICtrl>();
        item_gameObject = transform.Find("item").gameObject;
        sprR_shield = transform.Find("Shield").GetComponent<SpriteRenderer>();
        btn_huDun = _gameUICtrl.gameObject.transform.Find("BG_daoJuLan/Image_huDun").GetComponent<Button>();
        // The shield button and the double-tap in DoubleClick both end in UseHuDun.
        btn_huDun.onClick.AddListener(UseHuDun);
        if (Application.platform == RuntimePlatform.Android)
        {
            isAndroid = true;
        }
        else
        {
            isAndroid = false;
        }
        // With multi-touch off, Control only sees one pointer through the mouse API, which Unity
        // also drives from touches.
        Input.multiTouchEnabled = false; // 禁止多点触控
        lastClickTime = Time.realtimeSinceStartup;
        huDunEffect = transform.Find("HuDunEffect").GetComponent<ParticleSystem>();
        // The sprite lists must be filled before PlayAnimation starts its repeating tick, because
        // PlayAnimationInvoke indexes the current list right away.
        LoadAnimationSprite();
        PlayAnimation();
        effectList = GameObject.Find("EffectList").gameObject;
        smokeWhite_L = effectList.transform.Find("SmokeWhite_L").gameObject;
        smokeWhite_R = effectList.transform.Find("SmokeWhite_R").gameObject;
        smokeWhite_B = effectList.transform.Find("SmokeWhite_B").gameObject;
        smokeWhite_T = effectList.transform.Find("SmokeWhite_T").gameObject;
        //开始关卡时，防护罩状态的开启
        if(Singleton<ReadXml>.GetInstance().m_roleShop[(Singleton<LoadSaveXML>.GetInstance().playerConfigsData.role)].skill_freeShield == 1)
        {
            // The role's skill_freeShield flag gives a shield at level start; m_roleShop is
            // indexed by the saved role.
            StartCoroutine(WaitForStartHuDun());
        }
        //磁铁技能
        if (Singleton<ReadXml>.GetInstance().m_roleShop[(Singleton<LoadSaveXML>.GetInstance().playerConfigsData.role)].skill_magnet == 1)
        {
            // The magnet skill only sets a shared flag and shows its UI icon here.
            Singleton<BaseConfigs>.GetInstance().isCanMagnet = true;
            _gameUICtrl.GetPanel("List_daoJu/BG_magnet").SetActive(true);
        }
        else
        {
            Singleton<BaseConfigs>.GetInstance().isCanMagnet = false;
        }
    }

    /// <summary>
    /// 初始化坐标和类型
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    public void InitState(int _high, int _wide, int _mapType)
    {
        high = _high;
        wide = _wide;
        mapType = _mapType;
    }

    /// <summary>
    /// Turns the start-of-level shield on, then polls once per frame until isHuDun is cleared
    /// (DetectionDie does this on a hit) before hiding the shield UI and effect.
    /// </summary>
    private IEnumerator WaitForStartHuDun()
    {
        Singleton<BaseConfigs>.GetInstance().isHuDun = true;
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/UseShield", string.Empty);
        huDunEffect.gameObject.SetActive(true);
        huDunEffect.Play();
        _gameUICtrl.GetPanel("List_daoJu/BG_shield").SetActive(true);
        while(Singleton<BaseConfigs>.GetInstance().isHuDun)
        {
            yield return null;
        }
        _gameUICtrl.GetPanel("List_daoJu/BG_shield").SetActive(false);
        huDunEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Two presses less than 0.2 s apart in real time count as a double tap and try to use a
    /// shield; the time is stored on every press, so a third quick press counts again.
    /// </summary>
    void DoubleClick()
    {
        if (Time.realtimeSinceStartup - lastClickTime < 0.2f)
        {
            UseHuDun();
        }
        lastClickTime = Time.realtimeSinceStartup;
    }
    void UseHuDun()
    {
        // Nothing happens while a shield is already active or when the stored shield item count is
        // zero.
        if (!Singleton<BaseConfigs>.GetInstance().isHuDun )
        {
            if(Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number > 0)
            {
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/UseShield", string.Empty);
                StartCoroutine(WaitUseHuDunAnimation());
                huDunEffect.gameObject.SetActive(true);
                huDunEffect.Play();
                // The callback from GameUICtrl hides the shield particle effect.
                _gameUICtrl.UseHuDun(()=> {
                    huDunEffect.gameObject.SetActive(false);
                });
            }
        }
    }
    /// <summary>
    /// Over about one second (h_t grows by deltaTime), the shield sprite grows from scale 0.01 to 2
    /// while its alpha fades from 1 to 0.01; it is then set to the end values and hidden.
    /// </summary>
    IEnumerator WaitUseHuDunAnimation()
    {
        float h_t = 0;
        sprR_shield.gameObject.SetActive(true);
        sprR_shield.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        sprR_shield.color = new Color(1, 1, 1, 1);
        while (h_t < 1)
        {
            h_t += Time.deltaTime;
            sprR_shield.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 0.01f), new Vector3(2, 2, 2), h_t);
            sprR_shield.color = Color.Lerp(new Color(1,1,1,1), new Color(1, 1, 1, 0.01f), h_t);
            yield return null;
        }
        sprR_shield.transform.localScale = new Vector3(2, 2, 2);
        sprR_shield.color = new Color(1, 1, 1, 0.01f);
        sprR_shield.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a five-frame ping-pong loop for each direction: frames 0,1,2 and then 2,1. For role R
    /// the left frames load as Image/Player/R/LR_0, LR_1, LR_2, LR_2, LR_1.
    /// </summary>
    void LoadAnimationSprite()
    {
        string path = "Image/Player/" + Singleton<LoadSaveXML>.GetInstance().playerConfigsData.role + "/";
        string fileName = Singleton<LoadSaveXML>.GetInstance().playerConfigsData.role + "_";
        for(int i = 0; i < 3; i++)
        {
            move_leftSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "L" + fileName + i));
            move_rightSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "R" + fileName + i));
            move_upSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "U" + fileName + i));
            move_downSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "D" + fileName + i));
        }
        for (int i = 2; i > 0; i--)
        {
            move_leftSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "L" + fileName + i));
            move_rightSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "R" + fileName + i));
            move_upSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "U" + fileName + i));
            move_downSprites.Add(Singleton<BaseConfigs>.GetInstance().ResLoadSprite(path + "D" + fileName + i));
        }
    }
    /// <summary>
    /// Restarts the 0.15 s frame timer on the sprite list for _moveType; with DEFAULT no case
    /// matches and the previous list stays.
    /// </summary>
    public void PlayAnimation()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }
        // Cancelling first stops repeated calls from stacking up into several ticks.
        CancelInvoke("PlayAnimationInvoke");
        switch (_moveType)
        {
            case MoveType.LEFT:
                animationSprites = move_leftSprites;
                break;
            case MoveType.RIGHT:
                animationSprites = move_rightSprites;
                break;
            case MoveType.UP:
                animationSprites = move_upSprites;
                break;
            case MoveType.DOWN:
                animationSprites = move_downSprites;
                break;
        }
        InvokeRepeating("PlayAnimationInvoke", 0, 0.15f);
    }
    /// <summary>
    /// The frame stays frozen while the player is dead or the game is paused.
    /// </summary>
    void PlayAnimationInvoke()
    {
        if (Singleton<BaseConfigs>.GetInstance().isPlayerDie || Singleton<BaseConfigs>.GetInstance().isPause)
            return;
        // The wrap sits before the read because the list can switch to another direction while the
        // index is past its end.
        if(ani_sprite_index >= animationSprites.Count)
        {
            ani_sprite_index = 0;
        }
        spriteRenderer.sprite = animationSprites[ani_sprite_index];

        ani_sprite_index++;
    }
    /// <summary>
    /// Plays only the smoke effect that belongs to the move direction and stops the other three:
    /// LEFT uses L, RIGHT uses R, UP uses B and DOWN uses T.
    /// </summary>
    private void PlayEffect() //播放各种方向上的特效
    {
        transform.Find("CuteDeath").gameObject.SetActive(false);
        switch (_moveType)
        {
            case MoveType.LEFT:
                ResetEffectPos();
                smokeWhite_L.GetComponentInChildren<ParticleSystem>().Play();
                smokeWhite_R.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_B.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_T.GetComponentInChildren<ParticleSystem>().Stop();
                break;
            case MoveType.RIGHT:
                ResetEffectPos();
                smokeWhite_L.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_R.GetComponentInChildren<ParticleSystem>().Play();
                smokeWhite_B.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_T.GetComponentInChildren<ParticleSystem>().Stop();
                break;
            case MoveType.UP:
                ResetEffectPos();
                smokeWhite_L.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_R.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_B.GetComponentInChildren<ParticleSystem>().Play();
                smokeWhite_T.GetComponentInChildren<ParticleSystem>().Stop();
                break;
            case MoveType.DOWN:
                ResetEffectPos();
                smokeWhite_L.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_R.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_B.GetComponentInChildren<ParticleSystem>().Stop();
                smokeWhite_T.GetComponentInChildren<ParticleSystem>().Play();
                break;
        }
    }
    /// <summary>
    /// Only works while isMoveing; Move calls it every frame so the active trail follows the
    /// player.
    /// </summary>
    void ResetEffectPos() //将方向上的特效重置到当前位置
    {
        if (isMoveing)
        {
            if (_moveType == MoveType.LEFT)
            {
                smokeWhite_L.transform.position = this.transform.position;
            }
            else if (_moveType == MoveType.RIGHT)
            {
                smokeWhite_R.transform.position = this.transform.position;
            }
            else if (_moveType == MoveType.UP)
            {
                smokeWhite_B.transform.position = this.transform.position;
            }
            else if (_moveType == MoveType.DOWN)
            {
                smokeWhite_T.transform.position = this.transform.position;
            }
        }

    }

    /// <summary>
    /// Setting rmr_t to 1 ends any running reset coroutine on its next check, so the tilt does not
    /// fight it.
    /// </summary>
    void MoveRotateAni()
    {
        rmr_t = 1;
        StartCoroutine(WaitForMoveRotateAni());
    }
    /// <summary>
    /// Setting mr_t to 1 stops a running tilt coroutine the same way before the un-tilt starts.
    /// </summary>
    void ResetMoveRotateAni()
    {
        mr_t = 1;
        StartCoroutine(WaitForResetMoveRotateAni());
    }
    /// <summary>
    /// Also read by ResetMoveRotateAni as a stop flag.
    /// </summary>
    float mr_t; //旋转参数
    float mr_rAngle; //旋转角度
    IEnumerator WaitForMoveRotateAni()
    {
        mr_t = 0;
        mr_rAngle = 0;
        // Random.Range with int bounds (0, 2) returns 0 or 1, so half of the slides tilt the item
        // child by 45 degrees and the rest stay at 0.
        if (Random.Range(0, 2) == 1)
        {
            mr_rAngle = 45f;
        }
        while (mr_t < 1)
        {
            // Dividing by 0.3 makes the lerp finish in about 0.3 s at any frame rate.
            mr_t += Time.deltaTime / 0.3f;
            transform.Find("item").localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, mr_rAngle), mr_t);
            yield return null;
        }
    }
    float rmr_t; //恢复旋转参数
    private Vector3 curAngle; //弹射过程的角度
    IEnumerator WaitForResetMoveRotateAni()
    {
        rmr_t = 0;
        // Starts from the angle the item has at this moment, so it can ease back from a tilt that
        // is only part done.
        curAngle = transform.Find("item").localEulerAngles;
        while (rmr_t < 1)
        {
            rmr_t += Time.deltaTime / 0.3f;
            transform.Find("item").localEulerAngles = Vector3.Lerp(curAngle, Vector3.zero, rmr_t);
            yield return null;
        }
    }

    private Vector3 m_InputStartVec; //按下鼠标位置
    private Vector3 m_InputFinalVec; //松开鼠标位置
    /// <summary>
    /// Swipe input: the start point is set on press, and while the button is held the offset from
    /// it is checked every frame. Dragging from (100,100) to (110,135) gives diffY 35 &gt; diffX 10
    /// and 35 &gt;= 20, so UP is chosen with a row change of -1. On a tie of both axes the
    /// horizontal branch wins.
    /// </summary>
    void Control()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_InputStartVec = Input.mousePosition;
            DoubleClick();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Release re-arms swiping after ChangeMoveConfigs disabled it.
            isCanTouchScreen = true;
        }

        if (isCanMove && isCanTouchScreen)
        {
            if (Input.GetMouseButton(0)) //检索鼠标按钮是否被按下
            {
                m_InputFinalVec = Input.mousePosition;
                float diffY = m_InputFinalVec.y - m_InputStartVec.y;
                float diffX = m_InputFinalVec.x - m_InputStartVec.x;
                if (Mathf.Abs(diffY) > Mathf.Abs(diffX)) //Y方向移动
                {
                    if (diffY >= slideDis) // 进入向上滑动
                    {
                        _moveType = MoveType.UP;
                        // Screen up moves to a smaller row index, so the row change is -1.
                        ChangeMoveConfigs(-1, 0);
                        Operation();
                    }
                    else if (diffY < -slideDis)
                    {
                        _moveType = MoveType.DOWN;
                        ChangeMoveConfigs(1, 0);
                        Operation();
                    }
                }
                else
                {
                    if (diffX >= slideDis)
                    {
                        _moveType = MoveType.RIGHT;
                        ChangeMoveConfigs(0, 1);
                        Operation();
                    }
                    else if (diffX < -slideDis)
                    {
                        _moveType = MoveType.LEFT;
                        ChangeMoveConfigs(0, -1);
                        Operation();
                    }
                }
            }
        }
    }
    /// <summary>
    /// W/A/S/D map to the same row and column changes as the swipe directions; Update only calls it
    /// off Android.
    /// </summary>
    void KeyControl() //按键控制 - 测试时使用
    {
        if (isCanMove)
        {
            if (Input.GetKeyDown(KeyCode.W))
            {
                _moveType = MoveType.UP;
                ChangeMoveConfigs(-1, 0);
                Operation();
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                _moveType = MoveType.DOWN;
                ChangeMoveConfigs(1, 0);
                Operation();
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                _moveType = MoveType.LEFT;
                ChangeMoveConfigs(0, -1);
                Operation();
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                _moveType = MoveType.RIGHT;
                ChangeMoveConfigs(0, 1);
                Operation();
            }
        }
    }
    /// <summary>
    /// Input is ignored while dead, paused, or while isFangDaJing is set.
    /// </summary>
    void Update()
    {
        if (Singleton<BaseConfigs>.GetInstance().isPlayerDie)
            return;
        if (Singleton<BaseConfigs>.GetInstance().isPause)
            return;
        if (Singleton<BaseConfigs>.GetInstance().isFangDaJing) //当点击火箭或放大镜时暂时无法移动
            return;

        if (isAndroid)
        {
            Control();
        }
        else
        {
            Control();
            KeyControl();
        }
    }

    /// <summary>
    /// Prepares a move before Operation runs: re-arms hits, restarts the animation for the new
    /// direction, records the start cell for respawn, locks touch until release, and detaches from
    /// any moving wall.
    /// </summary>
    void ChangeMoveConfigs(int _highchange, int _widechange)
    {
        if (!isCanHit)
        {
            isCanHit = true;
        }
        PlayAnimation();
        // The cell is recorded before any move, so lastHW also holds swipes that end up blocked at
        // once.
        lastHW.Add(new int[] { high, wide });

        isCanTouchScreen = false;
        // Leaving a moving wall clears its isWithPlayer so it stops carrying the player.
        if (followGameObject != null)
        {
            followGameObject.GetComponent<Obs_yiDongWall>().isWithPlayer = false;
            followGameObject = null;
        }
        highChangeIndex = _highchange;
        wideChangeIndex = _widechange;
        // Snaps to the center of the grid cell before moving, removing any drift picked up while
        // riding a moving wall.
        transform.position = new Vector3(wide, Singleton<BaseConfigs>.GetInstance().y_change_num - high, 0);
        // The tilt only plays when the next cell is open, which means a real slide is starting.
        if (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex] == BaseConfigs.MAPTYPE_NONE)
        {
            MoveRotateAni();
        }
    }

    /// <summary>
    /// Decides what the next cell does to the player. Cells that pass the player on start a Move
    /// coroutine; cells that block reset speed, re-enable input and clear isMoveing. Move calls
    /// this again after each cell, which keeps a slide going.
    /// </summary>
    private void Operation()
    {
        if (Singleton<BaseConfigs>.GetInstance().isPlayerDie)
            return;
        switch (_moveType)
        {
            case MoveType.LEFT:
                vec_move = Vector3.left;
                break;
            case MoveType.RIGHT:
                vec_move = Vector3.right;
                break;
            case MoveType.UP:
                vec_move = Vector3.up;
                break;
            case MoveType.DOWN:
                vec_move = Vector3.down;
                break;
        }
        // The index is the current cell plus the direction step; the shown code does not check
        // bounds, so the map's edge cells must keep a slide inside the array.
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex]) //根据下个预备移动位置的类型做出判断
        {
            case BaseConfigs.MAPTYPE_NONE:
                // Each open cell adds 3 until speed reaches 20: 2, 5, 8 ... 20. Move adds more
                // each frame as well.
                if (moveSpeed < 20)
                {
                    moveSpeed += 3f;
                }
                isCanMove = false;
                isMoveing = true;
                UpdateMapHW();
                StartCoroutine(Move());
                break;
            case BaseConfigs.MAPTYPE_WALL:
                moveSpeed = pt_moveSpeed;
                isCanMove = true;
                isMoveing = false;
                break;
            case BaseConfigs.MAPTYPE_JIANCIWALL_LEFT:
            case BaseConfigs.MAPTYPE_JIANCIWALL_RIGHT:
            case BaseConfigs.MAPTYPE_JIANCIWALL_UP:
            case BaseConfigs.MAPTYPE_JIANCIWALL_DOWN:
            // The hit object gets the reversed step, which is the direction from it back toward
            // the player.
            case BaseConfigs.MAPTYPE_JIANCIKUAI:
                moveSpeed = pt_moveSpeed;
                isCanMove = true;
                isMoveing = false;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high + highChangeIndex][wide + wideChangeIndex].GetComponent<Obs_JianCiQiang>().Operation(-highChangeIndex, -wideChangeIndex);
                break;
            case BaseConfigs.MAPTYPE_GUAIWU_LR:
            case BaseConfigs.MAPTYPE_GUAIWU_UD:
            case BaseConfigs.MAPTYPE_GENSUI:
            case BaseConfigs.MAPTYPE_PENHUO_BULLET:
            case BaseConfigs.MAPTYPE_DIANWANG_L:
            case BaseConfigs.MAPTYPE_DIANWANG_R:
            case BaseConfigs.MAPTYPE_DIANWANG_U:
            case BaseConfigs.MAPTYPE_DIANWANG_D:
                moveSpeed = pt_moveSpeed;
                isCanMove = true;
                isMoveing = false;
                // Blocks and kills the player (or uses up the shield) through DetectionDie.
                DetectionDie();
                break;
            case BaseConfigs.MAPTYPE_JIASU:
                isCanMove = false;
                isMoveing = true;
                UpdateMapHW();
                StartCoroutine(Move());
                // UpdateMapHW has already advanced high/wide, so this turns the cell just entered
                // into a WALL and changes its sprite.
                if (Singleton<BaseConfigs>.GetInstance().isFollowing)
                {
                    Singleton<BaseConfigs>.GetInstance().isFollowing = false;
                    Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_WALL;
                    Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide].transform.Find("5012_01").GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_Z_1", typeof(Sprite)) as Sprite;
                    Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide].transform.Find("5012_01").localScale = new Vector3(1.3f, 1.3f, 1.3f);
                }
                break;
            case BaseConfigs.MAPTYPE_TANSHE_LD:
            case BaseConfigs.MAPTYPE_TANSHE_RD:
            case BaseConfigs.MAPTYPE_TANSHE_LU:
            case BaseConfigs.MAPTYPE_TANSHE_RU:
                isCanMove = false;
                isMoveing = true;
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/Hit5015", string.Empty);
                UpdateMapHW();
                StartCoroutine(Move());
                // After UpdateMapHW, mapObjects[high][wide] is the bounce cell just entered,
                // because those cells are never cleared.
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide].GetComponentInChildren<Animator>().Play("5015", 0, 0);
                break;
            case BaseConfigs.MAPTYPE_BIANDA:
                // This cell only kills while its object reports isAttack; at other times it blocks
                // like a wall.
                if (Singleton<BaseConfigs>.GetInstance().mapObjects[high + highChangeIndex][wide + wideChangeIndex].GetComponent<Obs_bianDa>().isAttack)
                {
                    DetectionDie();
                }
                else
                {
                    moveSpeed = pt_moveSpeed;
                    isCanMove = true;
                    isMoveing = false;
                }
                break;
            case BaseConfigs.MAPTYPE_YIDONGWALL_LR:
            case BaseConfigs.MAPTYPE_YIDONGWALL_UD:
                // The player stops against the moving wall and stays attached to it until the next
                // ChangeMoveConfigs.
                followGameObject = Singleton<BaseConfigs>.GetInstance().mapObjects[high + highChangeIndex][wide + wideChangeIndex];
                Singleton<BaseConfigs>.GetInstance().mapObjects[high + highChangeIndex][wide + wideChangeIndex].GetComponent<Obs_yiDongWall>().isWithPlayer = true;
                moveSpeed = pt_moveSpeed;
                isCanMove = true;
                isMoveing = false;
                break;
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_01:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_02:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_03:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_04:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_05:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_06:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_07:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_08:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_09:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_10:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_11:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_12:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_13:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_14:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_15:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_16:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_17:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_18:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_19:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_20:
                // Set so that, once Move arrives, it relocates to the matching cell before
                // continuing.
                isChuanSong = true;
                isCanMove = false;
                isMoveing = true;
                UpdateMapHW();
                StartCoroutine(Move());
                break;
            case BaseConfigs.MAPTYPE_ENDPOINT:
                // Reaching the end point also sets isPlayerDie, which stops Update and the
                // animation tick while EndPanel shows.
                Singleton<BaseConfigs>.GetInstance().isSuccess = true;
                Singleton<BaseConfigs>.GetInstance().isPlayerDie = true;
                _gameUICtrl.ShowPanel("EndPanel");
                break;
            default:
                moveSpeed = pt_moveSpeed;
                isCanMove = true;
                isMoveing = false;
                break;
        }
    }

    /// <summary>
    /// Frees the cell being left and then claims the cell entered, but only for cell types
    /// DetectionCanChangeMapArray allows, so walls, bounce, speed and teleport cells keep their own
    /// type when the player passes through.
    /// </summary>
    private void UpdateMapHW() //更新地图High/Wide数组(上一次遍历的位置标记值变为5000，移动后当前位置标记值变为玩家标记值)
    {
        // Clearing mapObjects as well keeps the two grids consistent for the player's old cell.
        if (DetectionCanChangeMapArray())
        {
            Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
            Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
        }
        high += highChangeIndex;
        wide += wideChangeIndex;
        if (DetectionCanChangeMapArray())
        {
            // mapType comes from InitState.
            Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType; //当前位置替换为玩家所处类型
        }
    }

    void SetMoveSpeed()
    {

    }

    /// <summary>
    /// After a slide stops, checks the two cells on either side of the path (above and below for
    /// horizontal moves, left and right for vertical ones) and triggers any spike objects found
    /// there. It does nothing while _moveType is DEFAULT.
    /// </summary>
    void DetectionMoveAround() //检测当前位置的四周是否存在特殊方块
    {
        switch (_moveType)
        {
            case MoveType.LEFT:
            case MoveType.RIGHT:
                DetectionMoveAroundMethod(1, 0);
                DetectionMoveAroundMethod(-1, 0);
                break;
            case MoveType.UP:
            case MoveType.DOWN:
                DetectionMoveAroundMethod(0, 1);
                DetectionMoveAroundMethod(0, -1);
                break;
        }
    }
    /// <summary>
    /// The hit object is given the negated offset, pointing from it toward the player.
    /// </summary>
    void DetectionMoveAroundMethod(int _high, int _wide) //检测移动上下 或左右的方块(监测上下左右)
    {
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + _high][wide + _wide])
        {
            case BaseConfigs.MAPTYPE_JIANCIWALL_LEFT:
            case BaseConfigs.MAPTYPE_JIANCIWALL_RIGHT:
            case BaseConfigs.MAPTYPE_JIANCIWALL_UP:
            case BaseConfigs.MAPTYPE_JIANCIWALL_DOWN:
            case BaseConfigs.MAPTYPE_JIANCIKUAI:
                Singleton<BaseConfigs>.GetInstance().mapObjects[high + _high][wide + _wide].GetComponent<Obs_JianCiQiang>().Operation(-_high, -_wide);
                break;
        }
    }
    /// <summary>
    /// Reads the cell at the current high/wide and returns false for types that must keep their
    /// value in mapArray.
    /// </summary>
    private bool DetectionCanChangeMapArray() // 检测到达的这个方块是否 可以改变
    {
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide])
        {
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_01:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_02:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_03:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_04:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_05:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_06:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_07:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_08:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_09:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_10:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_11:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_12:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_13:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_14:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_15:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_16:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_17:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_18:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_19:
            case BaseConfigs.MAPTYPE_CHUANSONGMEN_20:

            case BaseConfigs.MAPTYPE_JIASU:
            case BaseConfigs.MAPTYPE_TANSHE_LD:
            case BaseConfigs.MAPTYPE_TANSHE_RD:
            case BaseConfigs.MAPTYPE_TANSHE_LU:
            case BaseConfigs.MAPTYPE_TANSHE_RU:
            case BaseConfigs.MAPTYPE_WALL:
                return false;
            default:
                return true;
        }
    }
    /// <summary>
    /// Runs after each cell is reached. On a bounce cell the new direction depends on the incoming
    /// one, for example on LD arriving while moving left (wide -1) sends the player UP and arriving
    /// while moving down (high +1) sends it RIGHT. Other incoming directions keep the current
    /// heading.
    /// </summary>
    void DetectionTanSheCallBack() //15 16 17 18
    {
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide])
        {
            case BaseConfigs.MAPTYPE_TANSHE_LD:
                if (wideChangeIndex == -1) //最后一次移动方向匹配
                {
                    TanSheChange(-1, 0, MoveType.UP); //弹射后更换方向(-1为上)
                }
                else if (highChangeIndex == 1)
                {
                    TanSheChange(0, 1, MoveType.RIGHT);
                }
                break;
            case BaseConfigs.MAPTYPE_TANSHE_RD:
                if (wideChangeIndex == 1)
                {
                    TanSheChange(-1, 0, MoveType.UP);
                }
                else if (highChangeIndex == 1)
                {
                    TanSheChange(0, -1, MoveType.LEFT);
                }
                break;
            case BaseConfigs.MAPTYPE_TANSHE_LU:
                if (wideChangeIndex == -1)
                {
                    TanSheChange(1, 0, MoveType.DOWN);
                }
                else if (highChangeIndex == -1)
                {
                    TanSheChange(0, 1, MoveType.RIGHT);
                }
                break;
            case BaseConfigs.MAPTYPE_TANSHE_RU:
                if (wideChangeIndex == 1)
                {
                    TanSheChange(1, 0, MoveType.DOWN);
                }
                else if (highChangeIndex == -1)
                {
                    TanSheChange(0, -1, MoveType.LEFT);
                }
                break;
            // A speed cell raises speed to 30 for the next step without changing direction.
            case BaseConfigs.MAPTYPE_JIASU:
                moveSpeed = tanShe_moveSpeed;
                break;
            default:
                break;
        }
        // Every non-null follower object is updated: ones that can follow get the current cell
        // added to their path, and the rest are started when they share the player's column
        // (checked first) or row.
        for (int i = 0; i < Singleton<BaseConfigs>.GetInstance().obs_genSuis.Count; i++)
        {
            if (Singleton<BaseConfigs>.GetInstance().obs_genSuis[i] != null)
            {
                if (Singleton<BaseConfigs>.GetInstance().obs_genSuis[i].GetComponent<Obs_follow>().isCanFollow)
                {
                    Singleton<BaseConfigs>.GetInstance().obs_genSuis[i].GetComponent<Obs_follow>().moveIndexList.Add(new int[] { high, wide });
                }
                else
                {
                    if (wide == Singleton<BaseConfigs>.GetInstance().obs_genSuis[i].GetComponent<Obs_follow>().wide)
                    {
                        Singleton<BaseConfigs>.GetInstance().obs_genSuis[i].GetComponent<Obs_follow>().StartOperation(true, high);
                    }
                    else if (high == Singleton<BaseConfigs>.GetInstance().obs_genSuis[i].GetComponent<Obs_follow>().high)
                    {
                        Singleton<BaseConfigs>.GetInstance().obs_genSuis[i].GetComponent<Obs_follow>().StartOperation(false, wide);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Snaps to the bounce cell's center and sets speed and direction. vec_move is not changed
    /// here; the Operation call that comes right after in Move reads the new _moveType.
    /// </summary>
    void TanSheChange(int _highChangeIndex, int _wideChangeIndex, MoveType _v_moveType)
    {
        this.transform.position = _targetPos;
        moveSpeed = tanShe_moveSpeed;
        highChangeIndex = _highChangeIndex;
        wideChangeIndex = _wideChangeIndex;
        _moveType = _v_moveType;
        PlayAnimation();
    }

    float p_t;//t参数
    Vector3 _targetPos;//走到的目标位置
    Vector3 vec_move;//每一帧移动的方向
    /// <summary>
    /// Slides to the cell high/wide already point to. Each frame speed grows by 50 per second and
    /// the player translates along vec_move; the loop ends once the position reaches or passes the
    /// target on the move axis. At 60 fps with speed 5, a frame adds about 0.83 to speed and moves
    /// about 0.097 units.
    /// </summary>
    IEnumerator Move()
    {
        PlayEffect();
        p_t = 0;
        // Uses the already advanced high/wide, so UpdateMapHW must run before this coroutine
        // starts.
        _targetPos = new Vector3(wide, Singleton<BaseConfigs>.GetInstance().y_change_num - high, 0);
        while (p_t < 1)
        {
            // Death ends the loop after this frame's step, and the redirect and Operation below
            // still run; Operation returns at once while dead.
            if (Singleton<BaseConfigs>.GetInstance().isPlayerDie)
            {
                p_t = 1;
            }
            moveSpeed += Time.deltaTime * 50f;
            // Translate works in local space; the tilt rotates only the item child, so the root
            // keeps moving along the grid axis.
            transform.Translate(vec_move * Time.deltaTime * moveSpeed);
            ResetEffectPos();
            if (_moveType == MoveType.LEFT)
            {
                if (transform.position.x <= _targetPos.x)
                {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            }
            else if (_moveType == MoveType.RIGHT)
            {
                if (transform.position.x >= _targetPos.x)
                {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            }
            else if (_moveType == MoveType.UP)
            {
                if (transform.position.y >= _targetPos.y)
                {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            }
            else if (_moveType == MoveType.DOWN)
            {
                if (transform.position.y <= _targetPos.y)
                {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            }
            yield return null;
        }

        // Order matters: the bounce redirect changes the direction steps that the neighbor check
        // and Operation then read.
        DetectionTanSheCallBack();
        DetectionMoveAround();
        if (isChuanSong)
        {
            isChuanSong = false;
            // Searches for another object with the same name as this cell's object but with a
            // different row or column, jumps the player there, and ends the loop by pushing i to
            // Count. Operation only runs when such a match exists.
            for (int i = 0; i < Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens.Count; i++)
            {
                if (Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens[i].name == Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide].name
                    && (Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens[i].GetComponent<Obs_chuanSongMen>().high != Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide].GetComponent<Obs_chuanSongMen>().high
                    || Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens[i].GetComponent<Obs_chuanSongMen>().wide != Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide].GetComponent<Obs_chuanSongMen>().wide))
                {
                    high = Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens[i].GetComponent<Obs_chuanSongMen>().high;
                    wide = Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens[i].GetComponent<Obs_chuanSongMen>().wide;
                    transform.position = new Vector3(wide, Singleton<BaseConfigs>.GetInstance().y_change_num - high, 0);
                    i = Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens.Count;
                    Operation();
                }
            }
        }
        else
        {
            // Chains into the next cell; if that starts another Move, isMoveing is true again and
            // the landing block below is skipped.
            Operation();
        }
        // Landing: only the last coroutine in a chain gets here with isMoveing false, so untilt,
        // shake and the landing effect play once per slide.
        if(!isMoveing)
        {
            ResetMoveRotateAni();
            if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates == 1)
            {
                Singleton<BaseConfigs>.GetInstance().Shake();
            }
            transform.Find("CuteDeath").gameObject.SetActive(true);
            transform.Find("CuteDeath").GetComponentInChildren<ParticleSystem>().Play();
            transform.Find("item").localEulerAngles = new Vector3(0, 0, 0);
            _moveType = MoveType.DEFAULT;
        }
    }
    /// <summary>
    /// When the next cell in the current direction is open, the overshoot is kept so motion carries
    /// on smoothly into the next step; otherwise the player snaps to the target and all trails
    /// stop.
    /// </summary>
    void ResetAfterMovePos() //移动停止后如果不是传送门，重置相关特效和位置
    {
        if (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex] == BaseConfigs.MAPTYPE_NONE)
        {

        }
        else
        {
            transform.position = _targetPos;
            smokeWhite_L.GetComponentInChildren<ParticleSystem>().Stop();
            smokeWhite_R.GetComponentInChildren<ParticleSystem>().Stop();
            smokeWhite_B.GetComponentInChildren<ParticleSystem>().Stop();
            smokeWhite_T.GetComponentInChildren<ParticleSystem>().Stop();
        }
    }
    /// <summary>
    /// Pickups and hazards are matched by the instantiated prefab name: 4001 increments
    /// currentPointNum, 4002 the stars and 4003 currentJinBiNum, both updating the UI; 5021 goes
    /// through DetectionDie.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.gameObject.name)
        {
            case "4001(Clone)":
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/Sound_money", "AudioSourceList");
                MonoSingleton<EffectManage>.GetInstance().CreatEffect("MagicNovaYellow_point", other.transform.position);
                Singleton<BaseConfigs>.GetInstance().currentPointNum++;
                Destroy(other.gameObject);
                break;
            case "4002(Clone)":
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/EatStar", "AudioSourceList");
                MonoSingleton<EffectManage>.GetInstance().CreatEffect("MagicNovaYellow", other.transform.position);
                Singleton<BaseConfigs>.GetInstance().currentStarNum++;
                _gameUICtrl.SetStar(Singleton<BaseConfigs>.GetInstance().currentStarNum);
                Destroy(other.gameObject);
                break;

            case "4003(Clone)":
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/Sound_money", "AudioSourceList");
                MonoSingleton<EffectManage>.GetInstance().CreatEffect("MagicNovaYellow", other.transform.position);
                Singleton<BaseConfigs>.GetInstance().currentJinBiNum++;
                _gameUICtrl.SetText_jinBiNum(Singleton<BaseConfigs>.GetInstance().currentJinBiNum.ToString());
                Destroy(other.gameObject);
                break;

            case "5021(Clone)":
                DetectionDie();
                break;
        }
    }


    /// <summary>
    /// 玩家死亡检测
    /// </summary>
    public void DetectionDie()
    {
        // isCanHit stops a second hit from counting until ChangeMoveConfigs or InvokeCanHit
        // re-arms it.
        if ((!isCanHit)
            || Singleton<BaseConfigs>.GetInstance().isPlayerDie)
            return;
        isCanHit = false;
        // With a shield, the hit uses it up (which also ends WaitForStartHuDun's wait) and leads
        // to a respawn after 1.2 s; without one, EndPanel appears after 1.2 s.
        if (Singleton<BaseConfigs>.GetInstance().isHuDun)
        {
            if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates == 1)
            {
                Handheld.Vibrate();
            }

            transform.Find("item").localEulerAngles = new Vector3(0, 0, 0);
            Singleton<BaseConfigs>.GetInstance().isHuDun = false;
            MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/DieSound", "AudioSourceList");

            // Setting isPlayerDie freezes input, the animation and any running Move until
            // FuHuoChange clears it.
            Singleton<BaseConfigs>.GetInstance().isPlayerDie = true;
            transform.Find("Pow").gameObject.SetActive(true);
            transform.Find("Pow").GetComponentInChildren<ParticleSystem>().Play();
            Invoke("InvokeFuHuo", 1.2f);
        }
        else
        {
            if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates == 1)
            {
                Handheld.Vibrate();
            }
            transform.Find("item").localEulerAngles = new Vector3(0, 0, 0);
            MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/DieSound", "AudioSourceList");
            Singleton<BaseConfigs>.GetInstance().isPlayerDie = true;
            transform.Find("KaPow").gameObject.SetActive(true);
            transform.Find("KaPow").GetComponentInChildren<ParticleSystem>().Play();
            Invoke("InvokeShowUI", 1.2f);
        }
    }
    void InvokeFuHuo()
    {
        transform.Find("Pow").gameObject.SetActive(false);
        FuHuoChange();
    }
    void InvokeShowUI()
    {
        transform.Find("KaPow").gameObject.SetActive(false);
        _gameUICtrl.ShowPanel("EndPanel");
    }

    /// <summary>
    /// Called 0.8 s after respawn to re-arm hits and check neighbors for spikes; because respawn
    /// sets _moveType to DEFAULT, the check only acts if a new move has begun meanwhile.
    /// </summary>
    void InvokeCanHit()
    {
        isCanHit = true;
        DetectionMoveAround();
    }
    /// <summary>
    /// Revives in place of the current cell: it clears the player mark there, picks a history entry
    /// through IsCanFuHuo, and glides back to it. Zeroing the direction steps makes later cell
    /// lookups use the current cell itself.
    /// </summary>
    public void FuHuoChange()
    {
        Singleton<BaseConfigs>.GetInstance().isPlayerDie = false;
        if(Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] == BaseConfigs.MAPTYPE_PLAYER)
        {
            Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
        }
        highChangeIndex = 0;
        wideChangeIndex = 0;
        // The lookup below indexes lastHW with the chosen index, so lastHW must hold at least one
        // entry.
        IsCanFuHuo();
        high = lastHW[canReturnPosIndex][0];
        wide = lastHW[canReturnPosIndex][1];
        // Forcing p_t to 1 ends any Move loop that is still running.
        p_t = 1;
        StartCoroutine(WaitForMoveFuHuo());
    }

    /// <summary>
    /// Moves to the respawn cell over about 0.2 s, marks it as MAPTYPE_PLAYER if its type allows
    /// it, resets effects and movement state, and re-arms hits 0.8 s later.
    /// </summary>
    IEnumerator WaitForMoveFuHuo()
    {
        Vector3 curPos = transform.position;
        float t = 0;
        while(t < 1)
        {
            t += Time.deltaTime / 0.2f;
            transform.position = Vector3.Lerp(curPos, new Vector3(wide, Singleton<BaseConfigs>.GetInstance().y_change_num - high, 0), t);
            yield return null;
        }

        transform.position = new Vector3(wide, Singleton<BaseConfigs>.GetInstance().y_change_num - high, 0);
        if (DetectionCanChangeMapArray())
        {
            Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_PLAYER;
        }
        transform.Find("CuteDeath").gameObject.SetActive(true);
        transform.Find("CuteDeath").GetComponentInChildren<ParticleSystem>().Play();
        transform.Find("item").localEulerAngles = new Vector3(0, 0, 0);
        _moveType = MoveType.DEFAULT;
        smokeWhite_L.GetComponentInChildren<ParticleSystem>().Stop();
        smokeWhite_R.GetComponentInChildren<ParticleSystem>().Stop();
        smokeWhite_B.GetComponentInChildren<ParticleSystem>().Stop();
        smokeWhite_T.GetComponentInChildren<ParticleSystem>().Stop();
        isMoveing = false;
        isCanMove = true;
        moveSpeed = pt_moveSpeed;
        Invoke("InvokeCanHit", 0.8f);
    }
    /// <summary>
    /// Walks the history from newest to oldest and picks the first entry whose isCanReturnPos ends
    /// true. For an entry whose cell is now MAPTYPE_NONE, all nine cells of its 3x3 block must be
    /// NONE or WALL. Example: with history (5,3), (5,7), (2,7), if (2,7) has a spike next to it the
    /// search moves on and (5,7) with a clear block gives index 1.
    /// </summary>
    void IsCanFuHuo()
    {
        for(int i = lastHW.Count - 1;i > -1;i--)
        {
            int cellType = Singleton<BaseConfigs>.GetInstance().mapArray[lastHW[i][0]][lastHW[i][1]];
            // For cells that are not NONE the block check is skipped, and isCanReturnPos keeps the
            // value left by the previous iteration or search.
            if(cellType != BaseConfigs.MAPTYPE_NONE)
            {
            }
            else
            {
                for(int r = 0; r < fuHuoHWAround.Length; r++)
                {
                    for(int c = 0; c < fuHuoHWAround.Length; c++)
                    {
                        switch (Singleton<BaseConfigs>.GetInstance().mapArray[lastHW[i][0] + fuHuoHWAround[r]][lastHW[i][1] + fuHuoHWAround[c]])
                        {
                            case BaseConfigs.MAPTYPE_NONE://玩家曾到达地方，无障碍物
                            case BaseConfigs.MAPTYPE_WALL://可推动障碍物(复活在此处并向垂直左右滑走)
                                isCanReturnPos = true;
                                break;
                            default:
                                // One bad neighbor fails the candidate, and pushing r and c to the
                                // length exits both loops.
                                isCanReturnPos = false;
                                r = fuHuoHWAround.Length;
                                c = fuHuoHWAround.Length;
                                break;
                        }
                    }
                }
            }
            if(isCanReturnPos)
            {
                canReturnPosIndex = i;
                // Setting i to -1 ends the search at the newest suitable entry.
                i = -1;
            }
        }
    }

    /// <summary>
    /// DEFAULT marks the idle state set after landing or respawn; the other four pick sprites,
    /// effects and the move vector.
    /// </summary>
    private enum MoveType
    {
        DEFAULT = 0,
        LEFT = 1,
        RIGHT = 2,
        UP = 3,
        DOWN = 4,
    }

    private enum TouchMoveDir
    {
        idle = 0,
        left = 1,
        right = 2,
        up = 3,
        down = 4,
    }
}
