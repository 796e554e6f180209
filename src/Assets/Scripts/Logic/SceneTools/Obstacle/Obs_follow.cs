/*
 * Moves a follower piece cell by cell along a straight run toward a given row or column, while its
 * child "5020_01" spins without end. StartOperation scans the run: only empty or player cells
 * pass, and any other cell cancels the whole run. An accepted run is stored in moveIndexList and
 * sets the global isFollowing flag. Once the game is unpaused the steps begin, and each tween
 * calls Operation again when it completes. Every step moves the piece's entry in mapArray and
 * mapObjects along with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 跟随按钮
/// </summary>
public class Obs_follow : MonoBehaviour {

    /// <summary>
    /// 行数
    /// </summary>
    [HideInInspector]
    public int high;
    /// <summary>
    /// 列数
    /// </summary>
    [HideInInspector]
    public int wide;

    /// <summary>
    /// 障碍物起始行数
    /// </summary>
    int start_high;
    /// <summary>
    /// 障碍物起始列数
    /// </summary>
    int start_wide;
    /// <summary>
    /// 障碍物类型
    /// </summary>
    int mapType;
    /// <summary>
    /// 跟随按钮是否可用
    /// </summary>
    [HideInInspector]
    public bool isCanFollow;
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
    /// 跟随对象经过点的行列数 集合
    /// </summary>
    [HideInInspector]
    public List<int[]> moveIndexList = new List<int[]>();
    /// <summary>
    /// 记录当前跟随对象所在 moveIndexList 集合中的位置
    /// </summary>
    int followIndex = -1;

    /// <summary>
    /// 设置跟随按钮行数、列数
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    public void InitState(int _high, int _wide, int _mapType)
    {
        high = _high;
        start_high = high;
        wide = _wide;
        start_wide = wide;
        mapType = _mapType;

        RotateItween();
    }

    /// <summary>
    /// 旋转动画相关
    /// </summary>
    void RotateItween()
    {
        RotateConfigs(360f, 0.3f, "RotateItween");
        // oncompletetarget is this GameObject because the tween runs on the child. RotateItween
        // therefore gets called here after each 0.3 s turn and queues the next one.
        iTween.RotateAdd(transform.Find("5020_01").gameObject, rotateHas);
    }

    #region 行列操作

    /// <summary>
    /// 跟随按钮开始移动
    /// </summary>
    /// <param name="isHighAwake">是否行数不变，列数变化</param>
    /// <param name="_mapIndex">行数不变时，_mapIndex 与 high 对应；行数变化时，_mapIndex 和 wide 对应</param>
    public void StartOperation(bool isHighAwake, int _mapIndex)
    {
        // A rejected run leaves isCanFollow false, so a later call can try again.
        if (isCanFollow)
            return; //如果已经可以跟动了，直接返回，防止 InvokeRepeating() 重复绑定问题
        if (isHighAwake)
        { //列数变化
            // colculationNum is the signed distance _mapIndex - high and changIndex is its sign,
            // so _mapIndex must differ from high for the integer division. Adding the sign makes i
            // run from 1 to the distance inclusive. For example, high 2 and _mapIndex 5 give bound
            // 4 and rows 3, 4, 5.
            int colculationNum = -(high - _mapIndex);
            int changIndex = Mathf.Abs(colculationNum) / colculationNum;
            for (int i = 1; i < Mathf.Abs(colculationNum + changIndex); i ++)
            {
                switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + i * changIndex][wide])
                { //异常类型
                    case BaseConfigs.MAPTYPE_NONE: //空
                    case BaseConfigs.MAPTYPE_PLAYER: //玩家
                        isCanFollow = true;
                        moveIndexList.Add(new int[] { high + i * changIndex, wide });
                        break;
                    default: //紧跟有异常障碍存在
                        // A blocked cell also discards cells already collected, so a run is all or
                        // nothing.
                        isCanFollow = false;
                        moveIndexList.Clear();
                        return; //任何一条指令成立后，不再继续遍历
                }
            }
        }
        else
        { //行数变化
            // This is the same scan with the column stepping toward _mapIndex and the row fixed.
            int colculationNum = -(wide - _mapIndex);
            int changIndex = Mathf.Abs(colculationNum) / colculationNum;
            for (int i = 1; i < Mathf.Abs(colculationNum + changIndex); i++)
            {
                switch (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide + i * changIndex])
                { //异常类型
                    case BaseConfigs.MAPTYPE_NONE: //空
                    case BaseConfigs.MAPTYPE_PLAYER: //玩家
                        isCanFollow = true;
                        moveIndexList.Add(new int[] { high, wide + i * changIndex });
                        break;
                    default: //紧跟有异常障碍存在
                        isCanFollow = false;
                        moveIndexList.Clear();
                        return; //任何一条指令成立后，不再继续遍历
                }
            }
        }
        //所有判断结束后，如果可跟随，则开始操作
        Singleton<BaseConfigs>.GetInstance().isFollowing = true;
        // The check repeats every second after a one-second delay until a call finds the game
        // unpaused.
        InvokeRepeating("InvokeOperation", 1f, 1f);
    }

    void InvokeOperation()
    {
        if (!Singleton<BaseConfigs>.GetInstance().isPause)
        {
            // From here on, the steps chain through tween callbacks, which do not check isPause.
            CancelInvoke();
            Operation();
        }
    }

    void Operation()
    {
        // followIndex starts at -1, so the first call takes entry 0. Past the last entry no tween
        // starts, the chain ends, and the piece stays on its last cell.
        followIndex++;
        if (followIndex > moveIndexList.Count - 1)
            return; //后续没有地址，跟随停止移动
        // The cell is read again at each step, after the scan. A type with no case here ends the
        // chain without moving.
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[moveIndexList[followIndex][0]][moveIndexList[followIndex][1]])
        { //当前行列属性
            case BaseConfigs.MAPTYPE_NONE: //空
                // The target is x = column and y = y_change_num - row. With y_change_num 10, row 3
                // and column 4 give (4, 7, 0).
                MoveConfigs(moveTime, 
                    new Vector3(moveIndexList[followIndex][1], Singleton<BaseConfigs>.GetInstance().y_change_num - moveIndexList[followIndex][0], 0f), 
                    "Operation");
                iTween.MoveTo(gameObject, moveHas);
                //之前记录的地址属性更改
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                //记录下一步位置
                high = moveIndexList[followIndex][0];
                wide = moveIndexList[followIndex][1];
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
                break;
            case BaseConfigs.MAPTYPE_PLAYER: //玩家
                Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().DetectionDie();
                MoveConfigs(moveTime, 
                    new Vector3(moveIndexList[followIndex][1], Singleton<BaseConfigs>.GetInstance().y_change_num - moveIndexList[followIndex][0], 0f),
                    "Operation");
                iTween.MoveTo(gameObject, moveHas);
                //之前记录的地址属性更改
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                //记录下一步位置
                high = moveIndexList[followIndex][0];
                wide = moveIndexList[followIndex][1];
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
                break;
            // On a MAPTYPE_WALL cell the piece moves in but does not write itself into that cell.
            // DestroyThis runs when the move ends.
            case BaseConfigs.MAPTYPE_WALL: //引力道具
                MoveConfigs(moveTime, 
                    new Vector3(moveIndexList[followIndex][1], Singleton<BaseConfigs>.GetInstance().y_change_num - moveIndexList[followIndex][0], 0f),
                    "DestroyThis");
                iTween.MoveTo(gameObject, moveHas);
                //之前记录的地址属性更改
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                //记录下一步位置
                high = moveIndexList[followIndex][0];
                wide = moveIndexList[followIndex][1];
                break;
            default:
                break;
        }
    }

    void DestroyThis()
    {
        iTween.Stop(this.gameObject);
        iTween.Stop(transform.Find("5020_01").gameObject);
        Destroy(this.gameObject);
    }
    #endregion
    
    #region iTween 参数容器
    void MoveConfigs(float _time, Vector3 _movePos, string _callBackName)
    {
        moveHas.Clear();
        moveHas.Add("time", _time);
        moveHas.Add("position", _movePos);
        moveHas.Add("oncomplete", _callBackName);
        moveHas.Add("easetype", iTween.EaseType.linear);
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
