/*
 * Picks the sprites for one wall tile from its neighbours in the shared map grid. InitState stores
 * the tile's row and column, then the Reset methods read the four orthogonal neighbours from the
 * BaseConfigs singleton's mapArray into show-around flags (side open) and have-wall flags (side
 * walled). Those flags choose a rotated main sprite, side-edge overlays, and corner pieces where
 * two walled sides meet a non-wall diagonal. Fully enclosed tiles may get a decoration, one
 * variant of which drifts back and forth through an iTween MoveBy loop between Move and
 * MoveCallBack. Electric-grid map types also switch on spike children on open sides.
 */
using UnityEngine;
using System.Collections;
using System;
public class Obs_wall:MonoBehaviour
{
    /// 环绕方向左
    private const string AROUND_LEFT = "5001_around_left";
    /// 环绕方向右
    private const string AROUND_RIGHT = "5001_around_right";
    /// 环绕方向上
    private const string AROUND_UP = "5001_around_up";
    /// 环绕方向下
    private const string AROUND_DOWN = "5001_around_down";
    private int randomIndex;
    /// <summary>
    /// Row index into mapArray (high) and column index (wide); set only in InitState, and every
    /// neighbour lookup depends on them, so InitState must run before anything else here.
    /// </summary>
    private int high;
    private int wide;
    private int mapType;
    private string iconPath;
    /// <summary>
    /// Offset of the current drift leg, kept so MoveCallBack can move back by exactly the negated
    /// amount.
    /// </summary>
    private float yunMoveX;
    private float yunMoveY;
    [HideInInspector]
    public bool isCanCreatM = true;
    /// <summary>
    /// iTween argument table shared by both drift legs; MoveConfig empties and refills it before
    /// each tween call.
    /// </summary>
    private Hashtable moveHas = new Hashtable();
    /// 展示四周 左
    private bool showAroundL = true;
    /// 展示四周 右
    private bool showAroundR = true;
    /// 展示四周 上
    private bool showAroundU = true;
    /// 展示四周 下
    private bool showAroundD = true;
    /// 有墙左
    private bool haveWallL = true;
    /// 有墙右
    private bool haveWallR = true;
    /// 有墙上
    private bool haveWallU = true;
    /// 有墙下
    private bool haveWallD = true;

    /// <summary>
    /// 初始化状态
    /// </summary>
    /// <param name="_high">高.</param>
    /// <param name="_wide">宽.</param>
    /// <param name="_mapType">地图类型.</param>
    public void InitState(int _high,int _wide,int _mapType)
    {
        high = _high;
        wide = _wide;
        mapType = _mapType;
        // The Reset calls must come first because every branch below reads the flags. An
        // out-of-range neighbour leaves its flag untouched, so on a first call a border side keeps
        // the field default true: open for the show flags, walled for the have-wall flags.
        ResetLRAround(-1);
        ResetUDAround(-1);
        ResetLRAround(1);
        ResetUDAround(1);
        // ResetJiao reads the same four neighbours with the opposite sense: a wall or
        // electric-grid neighbour sets haveWall to true.
        ResetJiao(-1);
        ResetJiao(1);
        // All four sides open: cross sprite with no rotation.
        if (showAroundL && showAroundR && showAroundU && showAroundD)
        {//十
            ChangeIcon("5001_J3_1","5001_J3_2",0,true);
        }else if (showAroundL && showAroundR && showAroundU)
        {//上
            // Three open sides use the J2 pair, turned by which side is closed: here down is
            // closed (90), then up closed (-90), right closed (180), left closed (0).
            ChangeIcon("5001_J2_1","5001_J2_2",90);
        }else if (showAroundL && showAroundR && showAroundD)
        {//下
            ChangeIcon("5001_J2_1","5001_J2_2",-90);
        }else if (showAroundL && showAroundU && showAroundD)
        {//左
            ChangeIcon("5001_J2_1","5001_J2_2",180);
        }else if (showAroundR && showAroundU && showAroundD)
        {//右
            ChangeIcon("5001_J2_1", "5001_J2_2", 0);
        }else if (showAroundL && showAroundU)
        {//左上
            // Two adjacent open sides use the J1 pair: left+up 180, left+down -90, right+up 90,
            // right+down 0. The else-if order means these are reached only when no three-side case
            // matched.
            ChangeIcon("5001_J1_1","5001_J1_2",180);
        }else if (showAroundL && showAroundD)
        {//左下
            ChangeIcon("5001_J1_1","5001_J1_2",-90);
        }else if (showAroundR && showAroundU)
        {//右上
            ChangeIcon("5001_J1_1", "5001_J1_2", 90);
        }else if (showAroundR && showAroundD)
        {//右下
            ChangeIcon("5001_J1_1","5001_J1_2",0);
        }else
        {//无
            // Reached when no side, one side, or only an opposite pair (left+right or up+down) is
            // open, since those match no branch above. Example: only left and right open gives the
            // plain sprite plus the left and right edge overlays.
            ChangeIcon("5001_1","5001_2",0,false);
            if (showAroundL)
            {
                ChangeBian(AROUND_LEFT);
            }
            if (showAroundR)
            {
                ChangeBian(AROUND_RIGHT);
            }
            if (showAroundU)
            {
                ChangeBian(AROUND_UP);
            }
            if (showAroundD)
            {
                ChangeBian(AROUND_DOWN);
            }
        }
        // A corner piece is considered only when both sides next to that corner are walled;
        // ShowJiao then checks the diagonal cell. Its first argument is the row offset (-1 is up)
        // and the second the column offset.
        if (haveWallL && haveWallU)
        {//左上有墙
            ShowJiao(-1,-1,"5001_J4_LU");
        }
        if (haveWallL && haveWallD)
        {//左下有墙
            ShowJiao(1,-1,"5001_J4_LD");
        }
        if (haveWallR && haveWallU)
        {//右上有墙
            ShowJiao(-1, 1, "5001_J4_RU");
        }
        if (haveWallR && haveWallD)
        {//右下有墙
            ShowJiao(1,1,"5001_J4_RD");
        }

        if (isCanCreatM)
        {
            // Decoration only for a tile with no open side.
            if (!showAroundL && !showAroundR && !showAroundU && !showAroundD)
            {//没有四周
                // Integer Random.Range excludes the upper bound, so this is a 1-in-8 chance, and
                // the sprite index below is 1 to 5.
                if (UnityEngine.Random.Range(0 , 8) == 0)
                {
                    transform.Find("ZhuangShi").gameObject.SetActive(true);
                    transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_Z_" + UnityEngine.Random.Range(1 , 6) , typeof(Sprite)) as Sprite;
                    // The fifth variant is drawn at sorting order 51 at 80% opacity and is the
                    // only one that starts the drift loop.
                    if (transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sprite.name == "5001_Z_5")
                    {
                        transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sortingOrder = 51;
                        transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().color = new Color(1 , 1 , 1 , 0.8f);
                        Move();
                    }
                }
            }
        }
        // Spike children are shown only on open sides, and only for the four electric-grid map
        // types.
        switch (_mapType)
        {
            case BaseConfigs.MAPTYPE_DIANWANG_L:
            case BaseConfigs.MAPTYPE_DIANWANG_R:
            case BaseConfigs.MAPTYPE_DIANWANG_U:
            case BaseConfigs.MAPTYPE_DIANWANG_D:
                if (showAroundL)
                {
                    transform.Find("Ci_L").gameObject.SetActive(true);
                }
                if (showAroundR)
                {
                    transform.Find("Ci_R").gameObject.SetActive(true);
                }
                if (showAroundU)
                {
                    transform.Find("Ci_U").gameObject.SetActive(true);
                }
                if (showAroundD)
                {
                    transform.Find("Ci_D").gameObject.SetActive(true);
                }
                break;
        }
    }
    /// <summary>
    /// 移动
    /// </summary>
    private void Move()
    {
        // x and y come from two separate random points inside a sphere of radius 2, so each lies
        // independently within -2..2.
        yunMoveX = (UnityEngine.Random.insideUnitSphere * 2).x;
        yunMoveY = (UnityEngine.Random.insideUnitSphere * 2).y;
        // 0.1 goes under iTween's speed key, so the leg's duration depends on its distance.
        MoveConfig(0.1f , new Vector3(yunMoveX , yunMoveY , 0) , "MoveCallBack");
        // MoveBy shifts the decoration child relative to where it is; on completion iTween calls
        // MoveCallBack on this component.
        iTween.MoveBy(transform.Find("ZhuangShi").gameObject , moveHas);
    }
    /// <summary>
    /// 移动返回
    /// </summary>
    private void MoveCallBack()
    {
        // Reverses the last leg exactly, then calls Move, which draws a new offset. The decoration
        // returns to its start before each new leg, and this class has no exit from the loop.
        MoveConfig(0.1f, new Vector3(-yunMoveX, -yunMoveY, 0), "Move");
        iTween.MoveBy(transform.Find("ZhuangShi").gameObject, moveHas);
    }
    /// <summary>
    /// 移动配置
    /// </summary>
    /// <param name="_time">消耗时间.</param>
    /// <param name="_targetPos">结束位置.</param>
    /// <param name="_callBackName">结束回调.</param>
    private void MoveConfig(float _time,Vector3 _targetPos,string _callBackName)
    {
        // Clear is required because Hashtable.Add throws on a key that is already present.
        moveHas.Clear();
        moveHas.Add("speed", _time);
        moveHas.Add("amount", _targetPos);
        moveHas.Add("oncomplete", _callBackName);
        moveHas.Add("easetype",iTween.EaseType.linear);
        // Callbacks go to this wall's object, not the child being moved, so the private Move and
        // MoveCallBack on this component receive them.
        moveHas.Add("oncompletetarget",gameObject);
    }
    /// <summary>
    /// 变边
    /// </summary>
    /// <param name="_b_name">边GameObject名.</param>
    private void ChangeBian(string _b_name)
    {
        // Activates the named edge child, then a roll of 0..99 picks its sprite: B_01, B_02, B_04
        // and B_05 take 5% each, B_03 takes 40% (20..59), and B_06 the remaining 40%. Example: a
        // roll of 37 gives B_03.
        transform.Find(_b_name).gameObject.SetActive(true);
        int randomNum = UnityEngine.Random.Range(0 , 100);
        if (randomNum < 5)
        {
            transform.Find(_b_name).GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_B_01", typeof (Sprite)) as Sprite;
        }else if (randomNum >= 5 && randomNum < 10)
        {
            transform.Find(_b_name).GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_B_02" , typeof (Sprite)) as Sprite;
        }else if (randomNum >= 10 && randomNum < 15)
        {
            transform.Find(_b_name).GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_B_04" , typeof (Sprite)) as Sprite;
        }else if (randomNum >= 15 && randomNum < 20)
        {
            transform.Find(_b_name).GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_B_05" , typeof (Sprite)) as Sprite;
        }else if (randomNum >= 20 && randomNum < 60)
        {
            transform.Find(_b_name).GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_B_03" , typeof (Sprite)) as Sprite;
        }else
        {
            transform.Find(_b_name).GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_B_06" , typeof (Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// 变图标
    /// </summary>
    /// <param name="_paths1">路径1.</param>
    /// <param name="_paths2">路径2.</param>
    /// <param name="_angle">旋转角度(Z).</param>
    /// <param name="_isShowLand">是否展示.</param>
    private void ChangeIcon(string _paths1,string _paths2,float _angle,bool _isShowLand = true)
    {
        // Checkerboard by cell parity: row and column both even or both odd use the first path,
        // mixed parity the second. Example: high 3, wide 5 uses _paths1; high 2, wide 5 uses
        // _paths2.
        if (high % 2 == 0 && wide % 2 == 0 || high % 2 == 1 && wide % 2 == 1)
        {
            iconPath = "Image/SceneObj/" + _paths1;
        }else
        {
            iconPath = "Image/SceneObj/" + _paths2;
        }
        transform.Find("item").GetComponent<SpriteRenderer>().sprite = Resources.Load(iconPath ,typeof(Sprite)) as Sprite;
        // Sets the rotation outright, replacing any earlier one.
        transform.Find("item").gameObject.transform.eulerAngles = new Vector3(0 , 0 , _angle);
    }
    /// <summary>
    /// 显示转角
    /// </summary>
    /// <param name="_highCh">高改变.</param>
    /// <param name="_wideCh">宽改变.</param>
    /// <param name="_itemName">转角GameObject名.</param>
    private void ShowJiao(int _highCh, int _wideCh, string _itemName)
    {
        // Offsets are ±1, so checking >= 0 and != Length is enough to keep the row in range. The
        // column limit is taken from the tile's own row. An out-of-range diagonal shows no corner.
        if (high + _highCh >= 0 && high + _highCh != Singleton<BaseConfigs>.GetInstance().mapArray.Length && wide + _wideCh >= 0 && wide + _wideCh != Singleton<BaseConfigs>.GetInstance().mapArray[high].Length)
        {
            // The corner sprite is shown only when the diagonal cell is not a wall or
            // electric-grid type.
            switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + _highCh][wide + _wideCh])
            {
                case BaseConfigs.MAPTYPE_DIANWANG_L:
                case BaseConfigs.MAPTYPE_DIANWANG_R:
                case BaseConfigs.MAPTYPE_DIANWANG_U:
                case BaseConfigs.MAPTYPE_DIANWANG_D:
                case BaseConfigs.MAPTYPE_WALL:
                    break;
                default:
                    transform.Find(_itemName).gameObject.SetActive(true);
                    break;
            }
        }
    }
    /// <summary>
    /// 重置左右环绕
    /// </summary>
    /// <param name="_indexChange">索引改变值.</param>
    private void ResetLRAround(int _indexChange)
    {
        // -1 checks the left neighbour and 1 the right. A wall or electric-grid neighbour closes
        // that side; any other value opens it. Out of range, the flag is left unchanged.
        if (wide + _indexChange >= 0 && wide + _indexChange != Singleton<BaseConfigs>.GetInstance().mapArray[high].Length)
        {
            switch (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide + _indexChange])
            {
                case BaseConfigs.MAPTYPE_DIANWANG_L:
                case BaseConfigs.MAPTYPE_DIANWANG_R:
                case BaseConfigs.MAPTYPE_DIANWANG_U:
                case BaseConfigs.MAPTYPE_DIANWANG_D:
                case BaseConfigs.MAPTYPE_WALL:
                    if (_indexChange == -1)
                    {
                        showAroundL = false;
                    }else
                    {
                        showAroundR = false;
                    }
                    break;
                default:
                    if (_indexChange == -1)
                    {
                        showAroundL = true;
                    }else
                    {
                        showAroundR = true;
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 重置上下环绕
    /// </summary>
    /// <param name="_indexChange">索引改变值.</param>
    private void ResetUDAround(int _indexChange)
    {
        // -1 checks the previous row (up) and 1 the next row (down), with the same rule as
        // ResetLRAround.
        if (high + _indexChange >= 0 && high + _indexChange != Singleton<BaseConfigs>.GetInstance().mapArray.Length)
        {
            //越界检测
            switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + _indexChange][wide])
            {
                case BaseConfigs.MAPTYPE_DIANWANG_L:
                case BaseConfigs.MAPTYPE_DIANWANG_R:
                case BaseConfigs.MAPTYPE_DIANWANG_U:
                case BaseConfigs.MAPTYPE_DIANWANG_D:
                case BaseConfigs.MAPTYPE_WALL:
                    if (_indexChange == -1)
                    {
                        showAroundU = false;
                    }else
                    {
                        showAroundD = false;
                    }
                    break;
                default:
                if (_indexChange == -1)
                {
                    showAroundU = true;
                }else
                {
                    showAroundD = true;
                }
                    break;
            }
        }
    }
    /// <summary>
    /// 重置拐角
    /// </summary>
    /// <param name="_indexChange">索引改变.</param>
    private void ResetJiao(int _indexChange)
    {
        // Wherever the neighbour is in range, each haveWall flag ends up the inverse of the
        // matching showAround flag; out of range, both keep their earlier values.
        if (high + _indexChange >= 0 && high + _indexChange != Singleton<BaseConfigs>.GetInstance().mapArray.Length)
        {//Y方向越界检测
            switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + _indexChange][wide])
            {
                case BaseConfigs.MAPTYPE_DIANWANG_L:
                case BaseConfigs.MAPTYPE_DIANWANG_R:
                case BaseConfigs.MAPTYPE_DIANWANG_U:
                case BaseConfigs.MAPTYPE_DIANWANG_D:
                case BaseConfigs.MAPTYPE_WALL:
                    if (_indexChange == -1)
                    {
                        haveWallU = true;
                    }else
                    {
                        haveWallD = true;
                    }
                    break;
                default:
                    if (_indexChange == -1)
                    {
                        haveWallU = false;
                    }else
                    {
                        haveWallD = false;
                    }
                    break;
            }
        }
        if (wide + _indexChange >= 0 && wide + _indexChange != Singleton<BaseConfigs>.GetInstance().mapArray[high].Length)
        {//X方向越界检测
            switch (Singleton<BaseConfigs>.GetInstance().mapArray[high][wide + _indexChange]) 
            {
                case BaseConfigs.MAPTYPE_DIANWANG_L:
                case BaseConfigs.MAPTYPE_DIANWANG_R:
                case BaseConfigs.MAPTYPE_DIANWANG_U:
                case BaseConfigs.MAPTYPE_DIANWANG_D:
                case BaseConfigs.MAPTYPE_WALL:
                    if (_indexChange == -1)
                    {
                        haveWallL = true;
                    }else
                    {
                        haveWallR = true;
                    }
                    break;
                default:
                    if (_indexChange == -1)
                    {
                        haveWallL = false;
                    }else
                    {
                        haveWallR = false;
                    }
                    break;
            }
        }
    }
}
