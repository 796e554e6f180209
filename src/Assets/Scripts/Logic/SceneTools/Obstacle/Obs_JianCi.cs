using UnityEngine;
using System.Collections;

/// <summary>
/// 俏锋 -- 地刺 散开的刺
/// </summary>
public class Obs_JianCi : MonoBehaviour {

    /// <summary>
    /// 刺行数
    /// </summary>
    int high;
    /// <summary>
    /// 刺列数
    /// </summary>
    int wide;
    /// <summary>
    /// 刺行数变化
    /// </summary>
    int highChangeIndex;
    /// <summary>
    /// 刺列数变化
    /// </summary>
    int wideChangeIndex;
    /// <summary>
    /// 调用该方法的父级
    /// </summary>
    [HideInInspector]
    public GameObject parentObj;
    /// <summary>
    /// mapObject 父级
    /// </summary>
    GameObject mapObjectsGameObj;
    /// <summary>
    /// 父级 俏锋 上 下 左 右
    /// </summary>
    string vecType;
    /// <summary>
    /// iTween 参数容器
    /// </summary>
    Hashtable moveHas = new Hashtable();
    /// <summary>
    /// 移动消耗时间
    /// </summary>
    float moveTime = 0.08f;
    /// <summary>
    /// 停留时间
    /// </summary>
    float stayTime = 1f;

    /// <summary>
    /// 设置刺参数
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    /// <param name="_highChangeIndex"></param>
    /// <param name="_highChangeIndex"></param>
    /// <param name="_vecType"></param>
    public void InitState(int _high, int _wide, int _highChangeIndex, int _wideChangeIndex, GameObject _mapObjectsGameObj, GameObject _parentObj, string _vecType)
    {
        high = _high;
        wide = _wide;
        highChangeIndex = _highChangeIndex;
        wideChangeIndex = _wideChangeIndex;
        mapObjectsGameObj = _mapObjectsGameObj;
        parentObj = _parentObj;
        vecType = _vecType;
        Operation();
    }

    public void Operation()
    {
        StartCoroutine(WaitForAttack());
    }


    /// <summary>
    /// After 0.4 s, checks the cell one step from the shooter in the push direction. The spike
    /// itself is never written to mapArray.
    /// </summary>
    IEnumerator WaitForAttack()
    {
        yield return new WaitForSeconds(0.4f);
        switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + highChangeIndex][wide + wideChangeIndex])
        { //遍历地址块 无论障碍物，先推后再说
            case BaseConfigs.MAPTYPE_NONE: //空
            case BaseConfigs.MAPTYPE_PLAYER: //玩家
            case BaseConfigs.MAPTYPE_JIASU: //引力道具
                // Moves 0.746 units toward that cell; with wide 3 and wideChangeIndex 1 the target
                // x is 3.746. World y is y_change_num minus the row, so rows grow downward.
                MoveConfigs(moveTime, new Vector3(wide + wideChangeIndex * 0.746f, Singleton<BaseConfigs>.GetInstance().y_change_num - high + -highChangeIndex * 0.746f, 0f),
                    "InvokeToBack");
                iTween.MoveTo(this.gameObject, moveHas);
                break;
            default: //其它 推不出去，收回
                DestroySelf();
                break;
        }
    }

    /// <summary>
    /// Reached when the outward move completes; holds for stayTime before retracting.
    /// </summary>
    void InvokeToBack()
    {
        Invoke("MoveBack", stayTime);
    }

    void MoveBack()
    {
        CancelInvoke();
        MoveConfigs(0.45f, parentObj.transform.position, "DestroySelf");
        iTween.MoveTo(gameObject, moveHas);
    }

    /// <summary>
    /// ResetCanCreat must run so the shooter can spawn this direction again, and the tween is
    /// stopped before the object goes back to the pool. A full cycle takes about 0.4 + 0.08 + 1 +
    /// 0.45 = 1.93 s.
    /// </summary>
    void DestroySelf()
    {
        parentObj.GetComponent<Obs_JianCiQiang>().ResetCanCreat(vecType);
        iTween.Stop(this.gameObject);
        MonoSingleton<Pool>.GetInstance().Recovery(gameObject);
    }

    void MoveConfigs(float _time, Vector3 _movePos, string _callBackName)
    {
        moveHas.Clear();
        moveHas.Add("time", _time);
        moveHas.Add("position", _movePos);
        moveHas.Add("oncomplete", _callBackName);
        moveHas.Add("easetype", iTween.EaseType.linear);
    }
}
