/*
 * Drives one wandering player sprite on the loading map. InitState, called by LoadMapCtrl with the
 * player's grid cell, picks a random skin and starts a 0.15 s frame loop. Every 0.5 s,
 * InvokeOperation tries a random direction. If the next cell is not a wall, the grid position
 * updates and the Move coroutine slides the object. On arrival, Operation is retried with the same
 * step, so the sprite keeps sliding until a wall blocks it, then plays CuteDeath. BaseConfigs
 * isPause and isPlayerDie freeze frames or cut slides short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 加载关卡时玩家的朝向行走事件
/// </summary>
public class LoadPlayerCtrl : MonoBehaviour {
    //动画类型
    enum MoveType {
        DEFAULT = 0,
        LEFT,
        RIGHT,
        UP,
        DOWN,
    }
    private int mapType;
    /// <summary>
    /// high and wide are the grid row and column in mapArray; rows grow downward, since world y =
    /// y_change_num − high.
    /// </summary>
    [HideInInspector]
    public int high, wide;
    private MoveType _moveType = MoveType.DOWN;

    #region 自动控制
    /// <summary>
    /// Step of the current move in rows and columns, for example (-1,0) for UP. It is kept after
    /// arrival so that Operation can repeat it.
    /// </summary>
    private int highChangeIndex, wideChangeIndex;//寻路部分
    /// <summary>
    /// isCanMove lets InvokeOperation pick a new direction and stays false for a whole slide.
    /// isMoveing marks an active slide and gates smoke repositioning.
    /// </summary>
    private bool isCanMove = true;
    private bool isMoveing = false;
    private GameObject item_gameObject;
    private SpriteRenderer spriteRenderer;
    //移动
    private float moveSpeed = 15.0f;
    private float pt_moveSpeed = 15.0f;
    private GameObject effectList;
    private GameObject smokeWhite_L;
    private GameObject smokeWhite_R;
    private GameObject smokeWhite_B;
    private GameObject smokeWhite_T;
    /// <summary>
    /// Suffix of the EffectList object this player uses, supplied by LoadMapCtrl.
    /// </summary>
    private int effectIndex;
    #endregion

    #region 动画部分
    private List<Sprite> animationSprites = new List<Sprite>();//动画动画
    private List<Sprite> move_leftSprites = new List<Sprite>();
    private List<Sprite> move_rightSprites = new List<Sprite>();
    private List<Sprite> move_upSprites = new List<Sprite>();
    private List<Sprite> move_downSprites = new List<Sprite>();
    private int ani_sprite_index = 0;
    #endregion

    #region 随机
    private int ranIndex;
    #endregion

    #region 移动动画
    /// <summary>
    /// Used only as a done flag: 0 while sliding, set to 1 to end the loop.
    /// </summary>
    private float p_t;
    private Vector3 _targetPos;
    private Vector3 vec_move;
    #endregion

    #region 自动寻路代码实例化
    /// <summary>
    /// Must run first, since it fills the sprite lists and smoke references every other method
    /// uses. It then starts the 0.5 s InvokeOperation loop with no delay.
    /// </summary>
    public void InitState(int _high, int _wide, int _mapType, int _effectIndex) {
        high = _high;
        wide = _wide;
        mapType = _mapType;
        effectIndex = _effectIndex;
        item_gameObject = transform.Find("item").gameObject;
        LoadAnimationSprite();
        PlayAnimation();
        // Needs a scene object named EffectList plus the index, such as EffectList1, with
        // SmokeWhite_L/R/B/T children.
        effectList = GameObject.Find("EffectList" + effectIndex).gameObject;
        smokeWhite_L = effectList.transform.Find("SmokeWhite_L").gameObject;
        smokeWhite_R = effectList.transform.Find("SmokeWhite_R").gameObject;
        smokeWhite_B = effectList.transform.Find("SmokeWhite_B").gameObject;
        smokeWhite_T = effectList.transform.Find("SmokeWhite_T").gameObject;
        InvokeRepeating("InvokeOperation", 0f, 0.5f);
    }
    #endregion

    #region 加载动画
    private void LoadAnimationSprite() {
        // Skin 1..8 (max excluded). For example, skin 3 loads Image/Player/1003/L1003_0 as the
        // first left frame.
        int index = Random.Range(1, 9);
        string _path = "Image/Player/100" + index + "/";
        string _name = "100" + index + "_";
        for (int i = 0; i < 3; i++) {
            move_leftSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "L" + _name + i));
            move_rightSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "R" + _name + i));
            move_upSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "U" + _name + i));
            move_downSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "D" + _name + i));
        }
        // Appends frames 2 and 1 after 0..2, so each list holds five sprites and plays 0,1,2,2,1
        // before wrapping to 0.
        for (int i = 2; i > 0; i--) {
            move_leftSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "L" + _name + i));
            move_rightSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "R" + _name + i));
            move_upSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "U" + _name + i));
            move_downSprites.Add(BaseConfigs.GetInstance().ResLoadSprite(_path + "D" + _name + i));
        }
    }
    #endregion

    #region 播放动画
    public void PlayAnimation() {
        if (spriteRenderer == null) {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }
        // Cancels the old repeat first, so direction changes never stack several frame loops.
        CancelInvoke("PlayAnimationInvoke");
        // DEFAULT has no case here, so it keeps the previous direction's frames.
        switch (_moveType) {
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
        InvokeRepeating("PlayAnimationInvoke", 0f, 0.15f);
    }

    private void PlayAnimationInvoke() {
        // Frames freeze, without being reset, while paused or after death.
        if (BaseConfigs.GetInstance().isPlayerDie || BaseConfigs.GetInstance().isPause) {
            return;
        }
        // The index is not reset on a direction change; it wraps here instead, so a new list
        // continues from the old position.
        if (ani_sprite_index >= animationSprites.Count) {
            ani_sprite_index = 0;
        }
        spriteRenderer.sprite = animationSprites[ani_sprite_index];
        ani_sprite_index++;
    }
    #endregion

    #region 播放烟雾
    private void PlayEffect() {
        // Hides the stop burst from the previous slide before the new smoke starts.
        transform.Find("CuteDeath").gameObject.SetActive(false);
        // Exactly one smoke plays per direction (LEFT→L, RIGHT→R, UP→B, DOWN→T), and the other
        // three stop.
        switch (_moveType) {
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
    private void ResetEffectPos() {
        // Acts only during a slide, keeping the moving direction's smoke on the player each frame.
        if (isMoveing) {
            if (_moveType == MoveType.LEFT) {
                smokeWhite_L.transform.position = transform.position;
            } else if (_moveType == MoveType.RIGHT) {
                smokeWhite_R.transform.position = transform.position;
            } else if (_moveType == MoveType.UP) {
                smokeWhite_B.transform.position = transform.position;
            } else if (_moveType == MoveType.DOWN) {
                smokeWhite_T.transform.position = transform.position;
            }
        }
    }
    #endregion

    #region 自动行走方法
    private void InvokeOperation() {
        if (isCanMove) {
            //上下左右随机
            ranIndex = Random.Range(0, 4);
            switch (ranIndex) {
                case 0:
                    _moveType = MoveType.UP;
                    // UP is a row step of −1 because rows count downward on the map.
                    ChangeMoveConfigs(-1, 0);
                    Operation();
                    break;
                case 1:
                    _moveType = MoveType.DOWN;
                    ChangeMoveConfigs(1, 0);
                    Operation();
                    break;
                case 2:
                    _moveType = MoveType.LEFT;
                    ChangeMoveConfigs(0, -1);
                    Operation();
                    break;
                case 3:
                    _moveType = MoveType.RIGHT;
                    ChangeMoveConfigs(0, 1);
                    Operation();
                    break;
            }
        }
    }

    private void ChangeMoveConfigs(int _highchange, int _widechange) {
        PlayAnimation();
        highChangeIndex = _highchange;
        wideChangeIndex = _widechange;
        // Snaps to the cell position before each try, which also realigns a slide that ended
        // unsnapped (see ResetAfterMovePos).
        transform.position = new Vector3(wide, BaseConfigs.GetInstance().y_change_num - high, 0);
    }

    /// <summary>
    /// 自动行走方法
    /// </summary>
    private void Operation() {
        if (BaseConfigs.GetInstance().isPlayerDie) {
            return;
        }
        switch (_moveType) {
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
        // Reads the next cell with no bounds check, so the walkable area must be enclosed by
        // walls. Any non-wall code, including MAPTYPE_NONE, counts as open.
        switch (BaseConfigs.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex]) {
            case BaseConfigs.MAPTYPE_WALL:
                // Blocked: the slide ends, and the next 0.5 s tick may pick a new direction.
                moveSpeed = pt_moveSpeed;
                isCanMove = true;
                isMoveing = false;
                break;
            default:
                isCanMove = false;
                isMoveing = true;
                // Grid coordinates move to the target before the coroutine starts, so Move
                // computes _targetPos from the new cell.
                UpdateMapHW();
                StartCoroutine(Move());
                break;
        }
    }

    /// <summary>
    /// 更改地图数组
    /// </summary>
    private void UpdateMapHW() {
        high += highChangeIndex;
        wide += wideChangeIndex;
    }
    #endregion

    #region 移动进度标识
    private IEnumerator Move() {
        PlayEffect();
        p_t = 0;
        _targetPos = new Vector3(wide, BaseConfigs.GetInstance().y_change_num - high, 0);
        // Moves by moveSpeed per second each frame until the position passes the target on the
        // moving axis. At 15 units/s and 60 fps that is 0.25 per frame, about four frames per
        // cell.
        while (p_t < 1) {
            if (BaseConfigs.GetInstance().isPlayerDie) {//死亡序列帧点事件结束移动
                // A death ends the loop. Operation then returns early and isMoveing stays true, so
                // no CuteDeath burst plays.
                p_t = 1;
            }
            transform.Translate(vec_move * Time.deltaTime * moveSpeed);
            ResetEffectPos();
            if (_moveType == MoveType.LEFT) {
                if (transform.position.x <= _targetPos.x) {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            } else if (_moveType == MoveType.RIGHT) {
                if (transform.position.x >= _targetPos.x) {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            } else if (_moveType == MoveType.UP) {
                if (transform.position.y >= _targetPos.y) {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            } else if (_moveType == MoveType.DOWN) {
                if (transform.position.y <= _targetPos.y) {
                    p_t = 1;
                    ResetAfterMovePos();
                }
            }
            yield return null;
        }
        // Retries the same step from the new cell: an open cell starts another Move, while a wall
        // clears isMoveing.
        Operation();
        // The slide ended on a wall, so this plays the burst, resets the item's rotation and
        // switches to DEFAULT.
        if (!isMoveing) {
            transform.Find("CuteDeath").gameObject.SetActive(true);
            transform.Find("CuteDeath").GetComponentInChildren<ParticleSystem>().Play();
            transform.Find("item").localEulerAngles = new Vector3(0, 0, 0);
            _moveType = MoveType.DEFAULT;
        }
    }

    private void ResetAfterMovePos() {
        // If the next cell in the same direction is MAPTYPE_NONE, there is no snap and the smoke
        // keeps running, so the slide flows on without a stop. ChangeMoveConfigs realigns the
        // object later.
        if (BaseConfigs.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex] == BaseConfigs.MAPTYPE_NONE) {
            return;
        }
        transform.position = _targetPos;
        smokeWhite_L.GetComponentInChildren<ParticleSystem>().Stop();
        smokeWhite_R.GetComponentInChildren<ParticleSystem>().Stop();
        smokeWhite_B.GetComponentInChildren<ParticleSystem>().Stop();
        smokeWhite_T.GetComponentInChildren<ParticleSystem>().Stop();
    }
    #endregion

    /// <summary>
    /// Stops both the direction-choice repeat and the frame-animation repeat.
    /// </summary>
    private void OnDisable() {
        CancelInvoke();
    }

    private void OnDestroy() {
        CancelInvoke();
    }
}
