using UnityEngine;

/// <summary>
/// One role shop row, filled by ReadXml from Role nodes; PlayerCtrl compares the skill flags with
/// 1.
/// </summary>
public class RoleShopData
{
    public int id;

    public string name;

    /// <summary>
    /// 技能描述 ';'分行 -1 无
    /// </summary>
    public string skill_display;

    /// <summary>
    /// 未解锁时的描述
    /// </summary>
    public string unlock_display;

    /// <summary>
    /// 解锁方式 -1 免费 1 通过关卡后金币购买 2 碎片解锁
    /// </summary>
    public int unlock_type;

    /// <summary>
    /// 需通过的关卡
    /// </summary>
    public int unlock_level;

    /// <summary>
    /// 解锁消耗(金币或碎片)
    /// </summary>
    public int unlock_consume;

    /// <summary>
    /// 开局免费护盾 1 有
    /// </summary>
    public int skill_freeShield;

    /// <summary>
    /// 磁铁 1 有
    /// </summary>
    public int skill_magnet;

    /// <summary>
    /// 金币加成(百分比)
    /// </summary>
    public int skill_goldCoin_num;
}
