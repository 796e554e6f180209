using UnityEngine;

/// <summary>
/// One power-up shop row, filled by ReadXml from Item nodes; money_price is kept as the raw text.
/// </summary>
public class PowerUpsShopData
{
    public int id;

    public string name;

    public string icon;

    /// <summary>
    /// 购买方式 ';'分隔 1 广告 2 付费 3 金币
    /// </summary>
    public string buy_type;

    public int max_number;

    /// <summary>
    /// 看广告获得数量
    /// </summary>
    public int ads_number;

    /// <summary>
    /// 付费获得数量 -2 只显示价格
    /// </summary>
    public int money_number;

    public string money_price;

    /// <summary>
    /// 金币获得数量 -1 补满
    /// </summary>
    public int coins_number;

    public int coins_price;
}
