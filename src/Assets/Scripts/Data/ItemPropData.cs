/*
 * Plain record of a prop's id, count and two integer flags.
 */
using UnityEngine;

public class ItemPropData
{
    public int id;

    public int number;

    /// <summary>
    /// 是否是单次购买道具
    /// </summary>
    public int isOnceBuy;

    public int isHave;
}
