/*
 * Carries a cannon shot across the grid one cell at a time in a fixed direction. If the next cell
 * is empty or holds the player (who is killed first), Operation starts a short lerp there, frees
 * the cell left behind and claims the new one. On anything else, it frees its cell, spawns a fire
 * explosion effect and returns to the pool. Each finished lerp calls Operation again, so the shot
 * keeps going until it hits something.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 火炮发射的炸弹
/// </summary>
public class Obs_huoPaoBullet : MonoBehaviour {

    /// <summary>
    /// 炸弹行数 5022  ---- 起点火炮行数，之后开始移动
    /// </summary>
    int high;
    /// <summary>
    /// 炸弹列数 5022  ---- 起点火炮列数，之后开始移动
    /// </summary>
    int wide;
    /// <summary>
    /// 子弹类型
    /// </summary>
    int mapType;
    /// <summary>
    /// 父级火炮类型 5008 --向左发射  5009 -- 向右发射 5010 -- 向上发射 5011 -- 向下发射
    /// </summary>
    int parentMapType;
    /// <summary>
    /// 子弹行数变化下一位置
    /// </summary>
    int highChangeIndex;
    /// <summary>
    /// 子弹列数变化下一位置
    /// </summary>
    int wideChangeIndex;

    /// <summary>
    /// These hold the lerp progress and the start and end world positions of the current one-cell
    /// move.
    /// </summary>
    float m_t;
    Vector3 _lastPos;
    Vector3 _targetPos;

    /// <summary>
    /// 设置子弹参数
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    /// <param name="_mapType"></param>
    public void InitState(int _high, int _wide, int _highChangeIndex, int _wideChangeIndex, int _mapType, int _parentMapType)
    {
        high = _high;
        wide = _wide;
        highChangeIndex = _highChangeIndex;
        wideChangeIndex = _wideChangeIndex;
        mapType = _mapType;
        parentMapType = _parentMapType;

        // The child "5022_item" is turned to face the firing direction. Any other parent type
        // leaves its rotation unchanged.
        switch (parentMapType)
        {
            case BaseConfigs.MAPTYPE_PENHUO_LEFT:
                transform.Find("5022_item").eulerAngles = new Vector3(0f, 0f, 180f);
                break;
            case BaseConfigs.MAPTYPE_PENHUO_RIGHT:
                transform.Find("5022_item").eulerAngles = new Vector3(0f, 0f, 0f);
                break;
            case BaseConfigs.MAPTYPE_PENHUO_UP:
                transform.Find("5022_item").eulerAngles = new Vector3(0f, 0f, 90f);
                break;
            case BaseConfigs.MAPTYPE_PENHUO_DOWN:
                transform.Find("5022_item").eulerAngles = new Vector3(0f, 0f, -90f);
                break;
        }

        Operation();
    }

    /// <summary>
    /// 操作
    /// </summary>
    void Operation()
    {
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex])
        {
            case BaseConfigs.MAPTYPE_NONE: //空 -- 移动
                // The coroutine runs up to its first yield right here, so its start and end
                // positions come from high and wide before they are advanced below. Moving this
                // call after the advance would shift the path by one cell.
                StartCoroutine(MoveTo());
                //记录前步行列
                if (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] != parentMapType)
                { //非第一步立即清除上一步
                    // The cell left behind is cleared only if it does not hold the parent cannon's
                    // type. On the first step it is the cannon's own cell, which keeps its type.
                    Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                    Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                }
                //更改下一部行列
                high += highChangeIndex;
                wide += wideChangeIndex;
                // The new cell is claimed as soon as the move starts.
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
                break;
            case BaseConfigs.MAPTYPE_PLAYER: //玩家
                Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().DetectionDie();
                StartCoroutine(MoveTo());
                 //记录前步行列
                if (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] != parentMapType)
                { //非第一步立即清除上一步
                    Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                    Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                }
                //更改下一部行列
                high += highChangeIndex;
                wide += wideChangeIndex;
                Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = mapType;
                Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = gameObject;
                break;
            default: //其它
                //记录前步行列
                if (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] != parentMapType)
                { //非第一步立即清除上一步
                    // Clearing happens before recycling, so the grid stops showing the bullet. A
                    // hit right next to the cannon clears nothing.
                    Singleton<BaseConfigs>.GetInstance().mapArray[high][wide] = BaseConfigs.MAPTYPE_NONE;
                    Singleton<BaseConfigs>.GetInstance().mapObjects[high][wide] = null;
                }
                //破损特效
                MonoSingleton<EffectManage>.GetInstance().CreatEffect("TallExplosionFire", transform.position);
                MonoSingleton<Pool>.GetInstance().Recovery(gameObject);
                break;
        }
    }

    IEnumerator MoveTo()
    {
        m_t = 0f;
        _lastPos = new Vector3(wide, Singleton<BaseConfigs>.GetInstance().y_change_num - high, 0f);
        // Firing right from row 2, column 3 lerps from (3, y_change_num - 2) to (4, y_change_num -
        // 2).
        _targetPos = new Vector3(wide + wideChangeIndex, Singleton<BaseConfigs>.GetInstance().y_change_num - high + -highChangeIndex, 0f);
        while (m_t < 1f)
        {
            if (!Singleton<BaseConfigs>.GetInstance().isPause)
            {
                // At 18 units of progress per second, a one-cell move takes about 0.056 s.
                // Progress freezes while paused, and Lerp clamps the overshoot so the last frame
                // lands on the target.
                m_t += Time.deltaTime * 18f;
                transform.position = Vector3.Lerp(_lastPos, _targetPos, m_t);
            }
            yield return null;
        }
        Operation();
    }
}
