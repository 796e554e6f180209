/*
 * Runs a grid spike launcher. While idle, it keeps nudging its child "5021" a little toward up,
 * right, down and left in turn. On request, it fires one pooled spike toward a given side and
 * passes the spike its cell, offsets, map parent, this launcher and a side string. The spike
 * reopens that side through ResetCanCreat using the same string. InitState must run before
 * Operation, because it stores the map parent and the rotation angles that firing uses.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 俏锋 -- 地刺
/// </summary>
public class Obs_JianCiQiang : MonoBehaviour {

    /// <summary>
    /// 当前行数
    /// </summary>
    int high;
    /// <summary>
    /// 当前列数
    /// </summary>
    int wide;
    /// <summary>
    /// 行数变化
    /// </summary>
    [HideInInspector]
    public int highChangeIndex;
    /// <summary>
    /// 列数变化
    /// </summary>
    [HideInInspector]
    public int wideChangeIndex;
    /// <summary>
    /// 父级 mapObjectsGameObj
    /// </summary>
    GameObject mapObjectsGameObj;
    /// <summary>
    /// 俏锋旋转
    /// </summary>
    Vector3 upVec;
    /// <summary>
    /// These are the Z rotations for each side, filled in by InitState. They turn both the fired
    /// spike (world angles) and the idle child (local angles), so before InitState they are all
    /// zero.
    /// </summary>
    Vector3 downVec;
    Vector3 leftVec;
    Vector3 rightVec;
    /// <summary>
    /// 俏锋是否可以产生
    /// </summary>
    bool isCanCreat_left = true;
    /// <summary>
    /// There is one flag per side. Firing clears it, and only ResetCanCreat with the matching
    /// string sets it again, so each side has at most one spike out at a time.
    /// </summary>
    bool isCanCreat_right = true;
    bool isCanCreat_up = true;
    bool isCanCreat_down = true;
    /// <summary>
    /// ci 实例克隆容器
    /// </summary>
    GameObject itemCi;
    /// <summary>
    /// 动画移动物体
    /// </summary>
    GameObject moveItem;
    /// <summary>
    /// 动画移动方向
    /// </summary>
    Vector3 aniTargetPos;
    /// <summary>
    /// 进度
    /// </summary>
    float a_t;
    /// <summary>
    /// 动画方向枚举值
    /// </summary>
    int aniIndex;
    /// <summary>
    /// 动画方向行数变化
    /// </summary>
    float aniHighChange;
    /// <summary>
    /// 动画方向列数变化
    /// </summary>
    float aniWideChange;

    void Awake()
    {
        // The child is cached here because InitState starts the idle animation at once.
        // transform.Find returns null when no child has that name.
        moveItem = transform.Find("5021").gameObject;
    }

    /// <summary>
    /// 设置俏锋行列 父级mapObjectsGameObj
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    public void InitState(int _high, int _wide, GameObject _mapObjectsGameObj)
    {
        high = _high;
        wide = _wide;
        mapObjectsGameObj = _mapObjectsGameObj;
        upVec = new Vector3(0f, 0f, -90f);
        downVec = new Vector3(0f, 0f, 90f);
        leftVec = new Vector3(0f, 0f, 0f);
        rightVec = new Vector3(0f, 0f, 180f);

        NorAnimation();
    }

    /// <summary>
    /// 俏锋操作
    /// 行列 -> highChangeIndex -1 = 上  1 = 下   wideChangeIndex -1 = 左 1 = 右
    /// </summary>
    /// <param name="_highChangeIndex"></param>
    /// <param name="_wideChangeIndex"></param>
    public void Operation(int _highChangeIndex, int _wideChangeIndex)
    {
        highChangeIndex = _highChangeIndex;
        wideChangeIndex = _wideChangeIndex;
        // Rows are tested before columns, and only the exact values -1 and 1 count. For example,
        // (-1, 1) fires only upward and (0, 0) fires nothing. A request for a side whose flag is
        // false is dropped, not queued.
        if (highChangeIndex == -1)
        {
            if (isCanCreat_up)
            {
                isCanCreat_up = false;
                CreatItem("up");
                itemCi.transform.eulerAngles = upVec;
            }
        }
        else if (highChangeIndex == 1)
        {
            if (isCanCreat_down)
            {
                isCanCreat_down = false;
                CreatItem("down");
                itemCi.transform.eulerAngles = downVec;
            }
        }
        else if (wideChangeIndex == -1)
        {
            if (isCanCreat_left)
            {
                isCanCreat_left = false;
                CreatItem("left");
                itemCi.transform.eulerAngles = leftVec;
            }
        }
        else if (wideChangeIndex == 1)
        {
            if (isCanCreat_right)
            {
                isCanCreat_right = false;
                CreatItem("right");
                itemCi.transform.eulerAngles = rightVec;
            }
        }
    }

    #region 规律性动作

    void NorAnimation()
    {
        StartCoroutine(WaitForNorAni());
    }
    IEnumerator WaitForNorAni()
    {
        a_t = 0f;
        switch (aniIndex)
        {
            case 0: //up
                aniHighChange = -1f;
                aniWideChange = 0f;
                moveItem.transform.localEulerAngles = upVec;
                break;
            case 1: //right
                aniHighChange = 0f;
                aniWideChange = 1f;
                moveItem.transform.localEulerAngles = rightVec;
                break;
            case 2: //down
                aniHighChange = 1f;
                aniWideChange = 0f;
                moveItem.transform.localEulerAngles = downVec;
                break;
            case 3: //left
                aniHighChange = 0f;
                aniWideChange = -1f;
                moveItem.transform.localEulerAngles = leftVec;
                break;
        }
        // Rows grow downward while y grows upward, so the row offset is negated. Up (aniHighChange
        // -1) gives a target of (0, 0.2, 0).
        aniTargetPos = new Vector3(aniWideChange * 0.2f, -aniHighChange * 0.2f, 0f);
        while (a_t < 1f)
        {
            // Dividing by 0.5 makes the outward leg take about half a second, while the return leg
            // below takes about one. Vector3.Lerp clamps t, so the last frame lands on the end
            // point even when a_t passes 1.
            a_t += Time.deltaTime / 0.5f;
            moveItem.transform.localPosition = Vector3.Lerp(Vector3.zero, aniTargetPos, a_t);
            yield return null;
        }

        a_t = 0f;
        while (a_t < 1f)
        {
            a_t += Time.deltaTime;
            moveItem.transform.localPosition = Vector3.Lerp(aniTargetPos, Vector3.zero, a_t);
            yield return null;
        }

        aniIndex++;
        if (aniIndex > 3)
            aniIndex = 0;
        // This starts a fresh coroutine for the next side, and the current one ends right after,
        // so only one idle loop runs at a time.
        NorAnimation();
    }
    #endregion

    void CreatItem(string _itemType)
    {
        //实例克隆
        itemCi = MonoSingleton<Pool>.GetInstance().Creat(Resources.Load("Prefab/SceneObj/5021") as GameObject, transform.position, mapObjectsGameObj.transform);
        // Passing this GameObject lets the spike call ResetCanCreat later. _itemType must be one
        // of the four strings ResetCanCreat matches, or that side stays closed.
        itemCi.GetComponent<Obs_JianCi>().InitState(high, wide, highChangeIndex, wideChangeIndex, mapObjectsGameObj, gameObject, _itemType);
    }

    /// <summary>
    /// 重置当前克隆体状态
    /// </summary>
    /// <param name="_vecType"></param>
    public void ResetCanCreat(string _vecType)
    {
        switch (_vecType)
        {
            case "left":
                isCanCreat_left = true;
                break;
            case "right":
                isCanCreat_right = true;
                break;
            case "up":
                isCanCreat_up = true;
                break;
            case "down":
                isCanCreat_down = true;
                break;
        }
    }
}
