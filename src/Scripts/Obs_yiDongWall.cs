/*
 * Moves a wall one grid cell at a time along a row or column of the shared map, turning round when
 * blocked. InitState picks the step direction from the map type and starts a repeating timer. Once
 * the game is not paused, InvoekeMove stops the timer and calls Operation, which tweens one cell
 * with iTween and, through oncomplete, calls Operation again for the next cell. mapArray and
 * mapObjects are updated on each step, and a blocked cell makes MoveBackChange flip the direction
 * and restart the timer. A player flagged as riding is carried both on the grid and, in
 * LateUpdate, in world position.
 */
using UnityEngine;
using System.Collections;
public class Obs_yiDongWall:MonoBehaviour
{
    private int high;
    private int wide;
    private int mapType;
    /// <summary>
    /// Step per move as row and column offsets. For the two moving-wall types exactly one is ±1;
    /// for any other map type both stay 0.
    /// </summary>
    private int highChangeIndex;
    private int wideChangeIndex;
    [HideInInspector]
    public bool isWithPlayer;
    private Hashtable moveHas = new Hashtable();
    /// <summary>
    /// Duration in seconds of each one-cell tween.
    /// </summary>
    private float moveTime = 0.1f;
    /// <summary>
    /// Wait before the first move; set to 2 after each turnaround.
    /// </summary>
    private float stayTime = 1;
    public void InitState(int _high,int _wide,int _mapType)
    {
        high = _high;
        wide = _wide;
        mapType = _mapType;
        // LR walls start moving right (+1 column), UD walls start moving down (+1 row).
        switch (mapType)
        {
            case BaseConfigs.MAPTYPE_YIDONGWALL_LR:
                highChangeIndex = 0;
                wideChangeIndex = 1;
                break;
            case BaseConfigs.MAPTYPE_YIDONGWALL_UD:
                highChangeIndex = 1;
                wideChangeIndex = 0;
                break;
        }
        InvokeRepeating("InvoekeMove" , stayTime , stayTime);
    }
   
    void InvoekeMove(){
		if(!Singleton<BaseConfigs>.GetInstance().isPause)
        {
			// CancelInvoke ends the repeat so the timer starts the chain only once; while paused
			// it simply retries every stayTime.
			CancelInvoke();
			Operation();
		}
    }
    void LateUpdate()
    {
        // LateUpdate runs after the frame's Update calls, so the player's coordinate on the moving
        // axis is copied from the wall after it has moved. The other axis is kept and z is forced
        // to 0.
        if (isWithPlayer)
        {
            switch (mapType)
            {
                case BaseConfigs.MAPTYPE_YIDONGWALL_LR:
                    Singleton<BaseConfigs>.GetInstance().player_gameObject.transform.position = new Vector3(transform.position.x , Singleton<BaseConfigs>.GetInstance().player_gameObject.transform.position.y , 0);
                    break;
                case BaseConfigs.MAPTYPE_YIDONGWALL_UD:
                    Singleton<BaseConfigs>.GetInstance().player_gameObject.transform.position = new Vector3(Singleton<BaseConfigs>.GetInstance().player_gameObject.transform.position.x , transform.position.y , 0);
                    break;
            }
        }
    }
    /// <summary>
    /// 执行
    /// </summary>
    private void Operation()
    {
        // The target cell is the current cell plus the step. World y is y_change_num minus the
        // row. Example: y_change_num 10, high 3, downward step gives y = 10 - 3 - 1 = 6.
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex])
        {
            case BaseConfigs.MAPTYPE_NONE:
                MoveConfigs(moveTime , new Vector3(wide + wideChangeIndex , Singleton<BaseConfigs>.GetInstance().y_change_num - high + -highChangeIndex , 0) , "Operation");
                iTween.MoveTo(gameObject , moveHas);
                // Order here: clear the old cell, move the rider's grid cell, advance the indices,
                // then write this wall into its new cell.
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                if (isWithPlayer)
                {
                    ChangePlayerMapConfig();
                }
                high += highChangeIndex;
                wide += wideChangeIndex;
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
                break;
            case BaseConfigs.MAPTYPE_PLAYER:
                // A player in the target cell gets DetectionDie on its PlayerCtrl, and the wall
                // still moves in, overwriting the player marker in mapArray.
                Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().DetectionDie();
                MoveConfigs(moveTime , new Vector3(wide + wideChangeIndex , Singleton<BaseConfigs>.GetInstance().y_change_num - high + -highChangeIndex , 0) , "Operation");
                iTween.MoveTo(gameObject , moveHas);
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
				Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                high += highChangeIndex;
                wide += wideChangeIndex;
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
				Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
                break;
            default:
                // Any other cell value turns the wall round instead; the oncomplete chain stops
                // until the restarted timer fires.
                MoveBackChange();
                break;
        }
    }
    /// <summary>
    /// 修改玩家配置
    /// </summary>
    private void ChangePlayerMapConfig()
    {
        switch (mapType)
        {
            case BaseConfigs.MAPTYPE_YIDONGWALL_LR:
                // The player's cell is cleared before its column or row is shifted by the wall's
                // step and then re-marked; clearing after the shift would leave a stale PLAYER
                // marker.
                Singleton<BaseConfigs>.GetInstance().mapArray[Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().high][Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().wide] = BaseConfigs.MAPTYPE_NONE;
                Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().wide += wideChangeIndex;
                Singleton<BaseConfigs>.GetInstance().mapArray[Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().high][Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().wide] = BaseConfigs.MAPTYPE_PLAYER;
                break;
            case BaseConfigs.MAPTYPE_YIDONGWALL_UD:
                Singleton<BaseConfigs>.GetInstance().mapArray[Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().high][Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().wide] = BaseConfigs.MAPTYPE_NONE;
                Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().high += highChangeIndex;
                Singleton<BaseConfigs>.GetInstance().mapArray[Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().high][Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().wide] = BaseConfigs.MAPTYPE_PLAYER;
                break;
        }
    }
    /// <summary>
    /// 移动反向
    /// </summary>
    private void MoveBackChange()
    {
        // Only one offset is non-zero, so negating it reverses the direction; with both zero
        // nothing changes.
        if (highChangeIndex != 0)
        {
            highChangeIndex = -highChangeIndex;
        }else if (wideChangeIndex != 0)
        {
            wideChangeIndex = -wideChangeIndex;
        }
        stayTime = 2;
        InvokeRepeating("InvoekeMove" , stayTime , stayTime);
    }
    /// <summary>
    /// 移动配置
    /// </summary>
    /// <param name="_time">消耗时间.</param>
    /// <param name="_movePos">结束位置.</param>
    /// <param name="_callBackName">结束回调.</param>
    private void MoveConfigs(float _time, Vector3 _movePos, string _callBackName)
    {
        // Clear is required because Hashtable.Add throws on a duplicate key. With no
        // oncompletetarget, iTween sends the callback to the tweened object, which is this wall.
        moveHas.Clear();
        moveHas.Add("time", _time);
        moveHas.Add("position", _movePos);
        moveHas.Add("oncomplete", _callBackName);
        moveHas.Add("easetype", iTween.EaseType.linear);
    }
}
