/*
 * Patrols a monster along one axis of the grid, one cell per tween, while its child "5013_01"
 * spins. MAPTYPE_GUAIWU_LR starts moving right, and every other type starts moving down. At each
 * step an empty or player cell is entered (the player is killed first), and the tween's completion
 * calls Operation again. Anything else reverses the direction and waits for an unpaused one-second
 * tick.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 怪物 -- 黑白方块
/// </summary>
public class Obs_guaiWu : MonoBehaviour {
  
    /// <summary>
    /// 物体行数
    /// </summary>
    int high;
    /// <summary>
    /// 物体列数
    /// </summary>
    int wide;
    /// <summary>
    /// 物体防止类型
    /// </summary>
    int mapType;
    /// <summary>
    /// 物体行数移动方向 向上：-1  向下：1
    /// </summary>
    int highChangeIndex;
    /// <summary>
    /// 物体列数移动方向 向左：-1 向右：1
    /// </summary>
    int wideChangeIndex;
    /// <summary>
    /// 是否第一次移动
    /// </summary>
    bool isFirstMove = true;
    /// <summary>
    /// iTween 参数容器
    /// </summary>
    Hashtable moveHas = new Hashtable();
    Hashtable rotateHas = new Hashtable();
    /// <summary>
    /// 移动时间
    /// </summary>
    float moveTime = 0.2f;

    /// <summary>
    /// 设置该物体初始行列属性
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    public void InitState(int _high, int _wide, int _mapType)
    {
        high = _high;
        wide = _wide;
        mapType = _mapType;
        if (mapType == BaseConfigs.MAPTYPE_GUAIWU_LR)
        {
            highChangeIndex = 0;
            wideChangeIndex = 1;
        }
        else
        {
            highChangeIndex = 1;
            wideChangeIndex = 0;
        }

        // CancelInvoke in InvoekeMove ends this repeat once a tick finds the game unpaused. After
        // that, moves chain through tween callbacks.
        InvokeRepeating("InvoekeMove", 1f, 1f);

        RotateItween();
    }

    void InvoekeMove()
    {
        if (!Singleton<BaseConfigs>.GetInstance().isPause)
        {
            CancelInvoke();
            Operation();
        }
    }

    /// <summary>
    /// 行列操作
    /// 行列 -> 5000：空   1000：玩家
    /// </summary>
    void Operation()
    {
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex])
        {
            case BaseConfigs.MAPTYPE_NONE: //空
                MoveChange();
                break;
            case BaseConfigs.MAPTYPE_PLAYER: //玩家
                Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().DetectionDie();
                MoveChange();
                break;
            default: //障碍物
                ResetHWChangeIndex();
                break;
        }
    }

    /// <summary>
    /// 行列方向改变方法
    /// </summary>
    void ResetHWChangeIndex()
    {
        // Only the axis in use is flipped, since the other index is always 0.
        if (highChangeIndex != 0)
            highChangeIndex = -highChangeIndex;
        else if (wideChangeIndex != 0)
            wideChangeIndex = -wideChangeIndex;

        // isFirstMove stays true only until the first move (MoveConfigs clears it). So a blocked
        // starting direction is retried at once the other way. If both ways are blocked, the
        // monster then flips once per unpaused tick.
        if (isFirstMove)
        {
            isFirstMove = false;
            Operation(); //第一次起始方向如果不可移动，需要递归调用 Operation()
        }
        else
            InvokeRepeating("InvoekeMove", 1f, 1f);
    }

    void MoveChange()
    {
        // The target is x = wide + wideChangeIndex and y = y_change_num - (high +
        // highChangeIndex). Moving down from row 2 gives y_change_num - 3.
        MoveConfigs(moveTime, new Vector3(wide + wideChangeIndex, Singleton<BaseConfigs>.GetInstance().y_change_num - high + -highChangeIndex, 0f),
            "Operation");
        iTween.MoveTo(gameObject, moveHas);
        //之前记录的地址属性更改
        Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
        Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
        //记录下一步位置
        high += highChangeIndex;
        wide += wideChangeIndex;
        Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
        Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
    }

    #region iTween 参数容器
    void MoveConfigs(float _time, Vector3 _movePos, string _callBackName)
    {
        moveHas.Clear();
        moveHas.Add("time", _time);
        moveHas.Add("position", _movePos);
        moveHas.Add("oncomplete", _callBackName);
        moveHas.Add("easetype", iTween.EaseType.linear);
        
        isFirstMove = false;
    }

    void RotateItween()
    {

        RotateConfigs(360f, 1.2f, "RotateItween");
        // Each RotateAdd turns the child 360 degrees over 1.2 s and calls RotateItween again when
        // it completes.
        iTween.RotateAdd(transform.Find("5013_01").gameObject, rotateHas);
    }

    void RotateConfigs(float _z, float _time, string _callBackName = "")
    {
        rotateHas.Clear();
        rotateHas.Add("z", _z);
        rotateHas.Add("time", _time);
        rotateHas.Add("easetype", iTween.EaseType.linear);
        rotateHas.Add("oncomplete", _callBackName);
        rotateHas.Add("oncompletetarget", this.gameObject);
    }
    #endregion
}
