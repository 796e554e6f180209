/*
 * Mirrors a path segment horizontally for even indexes (x scale -1) and leaves odd indexes at
 * scale 1, so consecutive segments alternate direction.
 */
using UnityEngine;

//*****************************
/// <summary>
/// 关卡界面路线控制器
/// </summary>
//*****************************
public class LevelLineCtrl : MonoBehaviour
{
    private int lineIndex;

    public void InitState(int _lineIndex)
    {
        lineIndex = _lineIndex;
        if (lineIndex % 2 == 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
