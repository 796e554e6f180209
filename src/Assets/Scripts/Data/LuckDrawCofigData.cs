using UnityEngine;

/// <summary>
/// One wheel prize row, filled by ReadXml from the Prize nodes of Xml/LuckDrawCofig.
/// </summary>
public class LuckDrawCofigData
{
    public int id;

    public string icon;

    public int number;

    /// <summary>
    /// 概率(合计100)
    /// </summary>
    public int probability;

    /// <summary>
    /// 奖励类型 1 道具 2 角色碎片
    /// </summary>
    public int give_type;

    /// <summary>
    /// 道具id或角色id
    /// </summary>
    public int give_id;
}
