/*
 * Loads the game's configuration tables from XML text assets under Resources into five public
 * dictionaries keyed by id, shared through the Singleton instance. LoadAllXml drives the process:
 * each loader clears its table, GetDataNodes parses one asset and returns every row element with
 * the given tag, and the loader builds one data object per row. Each child element whose name
 * matches a field fills that field; unknown children are ignored, and missing ones leave the field
 * at its default (0 or null). The tables do not depend on one another, so the load order is free,
 * and calling LoadAllXml again rebuilds them all.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 读取配置表(Resources/Xml 下一表一文件)
/// </summary>
public class ReadXml : Singleton<ReadXml>
{
    /// <summary>
    /// 关卡地图
    /// </summary>
    public Dictionary<int, LevelMapDataInfo> m_LevelMapDataInfo = new Dictionary<int, LevelMapDataInfo>();
    /// <summary>
    /// 载入界面地图
    /// </summary>
    public Dictionary<int, LevelMapDataInfo> m_loadMap = new Dictionary<int, LevelMapDataInfo>();
    /// <summary>
    /// 角色商店
    /// </summary>
    public Dictionary<int, RoleShopData> m_roleShop = new Dictionary<int, RoleShopData>();
    /// <summary>
    /// 道具商店
    /// </summary>
    public Dictionary<int, PowerUpsShopData> m_powerUpsShop = new Dictionary<int, PowerUpsShopData>();
    /// <summary>
    /// 转盘抽奖 (id 从 1 开始连续)
    /// </summary>
    public Dictionary<int, LuckDrawCofigData> m_luckDrawCofig = new Dictionary<int, LuckDrawCofigData>();

    /// <summary>
    /// 读取全部配置表
    /// </summary>
    public void LoadAllXml()
    {
        // The two map tables share one loader: both files hold "Level" rows parsed into
        // LevelMapDataInfo.
        LoadMapXml("Xml/LevelMapDataInfo", m_LevelMapDataInfo);
        LoadMapXml("Xml/LoadMap", m_loadMap);
        LoadRoleShopXml("Xml/RoleShop");
        LoadPowerUpsShopXml("Xml/PowerUpsShop");
        LoadLuckDrawCofigXml("Xml/LuckDrawCofig");
    }

    //读取配置表的数据节点
    XmlNodeList GetDataNodes(string _path, string _nodeName)
    {
        // A missing asset, or one that is not text, leaves textAsset null, so the next access
        // throws and halts LoadAllXml before the later tables load.
        TextAsset textAsset = Resources.Load(_path) as TextAsset;
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, no external resources such as DTDs or external entities are fetched
        // while parsing.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textAsset.text);
        // GetElementsByTagName searches every descendant, not just direct children, so a nested
        // element with the row's tag name would also count as a row.
        return xmlDoc.DocumentElement.GetElementsByTagName(_nodeName);
    }

    //地图
    void LoadMapXml(string _path, Dictionary<int, LevelMapDataInfo> _table)
    {
        // Clearing first lets a reload run without duplicate-key errors; within one file, a
        // repeated id, or two rows with no id (both 0), make Add throw.
        _table.Clear();
        foreach (XmlNode data in GetDataNodes(_path, "Level"))
        {
            LevelMapDataInfo mapData = new LevelMapDataInfo();
            foreach (XmlNode node in data.ChildNodes)
            {
                // Names match exactly and case-sensitively; any other child element is skipped.
                switch (node.Name)
                {
                    case "id":
                        // XmlConvert.ToInt32 throws a FormatException on text that is not an
                        // integer, such as "1.5" or an empty element.
                        mapData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "itemList":
                        mapData.itemList = ReadItemList(node.InnerText);
                        break;
                }
            }
            // A row with no id element is stored under key 0.
            _table.Add(mapData.id, mapData);
        }
    }

    //地图数组: 一行一排(自上而下), 逗号分隔
    int[][] ReadItemList(string _text)
    {
        // Blank lines are skipped, including those left by the XML formatting around the text. For
        // example, "\n1,0,2\n3,4\n" gives {{1,0,2},{3,4}}; rows may differ in length.
        List<int[]> rows = new List<int[]>();
        foreach (string line in _text.Split('\n'))
        {
            if (line.Trim() == string.Empty)
            {
                continue;
            }
            // Each cell is trimmed before parsing, which also removes the '\r' left at the end of
            // a line by Windows line endings. A trailing comma leaves an empty cell, and the parse
            // throws.
            string[] cells = line.Split(',');
            int[] row = new int[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                row[i] = XmlConvert.ToInt32(cells[i].Trim());
            }
            rows.Add(row);
        }
        // Row 0 is the top line of the text.
        return rows.ToArray();
    }

    //角色商店
    void LoadRoleShopXml(string _path)
    {
        // Rebuilds the role table from "Role" rows; the text fields are stored verbatim, including
        // any ';' separators.
        m_roleShop.Clear();
        foreach (XmlNode data in GetDataNodes(_path, "Role"))
        {
            RoleShopData roleData = new RoleShopData();
            foreach (XmlNode node in data.ChildNodes)
            {
                switch (node.Name)
                {
                    case "id":
                        roleData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "name":
                        roleData.name = node.InnerText;
                        break;
                    case "skill_display":
                        roleData.skill_display = node.InnerText;
                        break;
                    case "unlock_display":
                        roleData.unlock_display = node.InnerText;
                        break;
                    case "unlock_type":
                        roleData.unlock_type = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "unlock_level":
                        roleData.unlock_level = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "unlock_consume":
                        roleData.unlock_consume = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "skill_freeShield":
                        roleData.skill_freeShield = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "skill_magnet":
                        roleData.skill_magnet = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "skill_goldCoin_num":
                        roleData.skill_goldCoin_num = XmlConvert.ToInt32(node.InnerText);
                        break;
                }
            }
            m_roleShop.Add(roleData.id, roleData);
        }
    }

    //道具商店
    void LoadPowerUpsShopXml(string _path)
    {
        // Rebuilds the item table from "Item" rows.
        m_powerUpsShop.Clear();
        foreach (XmlNode data in GetDataNodes(_path, "Item"))
        {
            PowerUpsShopData itemData = new PowerUpsShopData();
            foreach (XmlNode node in data.ChildNodes)
            {
                switch (node.Name)
                {
                    case "id":
                        itemData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "name":
                        itemData.name = node.InnerText;
                        break;
                    case "icon":
                        itemData.icon = node.InnerText;
                        break;
                    case "buy_type":
                        // Stored as the raw ';'-separated text; splitting it is left to the code
                        // that reads the table.
                        itemData.buy_type = node.InnerText;
                        break;
                    case "max_number":
                        itemData.max_number = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "ads_number":
                        itemData.ads_number = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "money_number":
                        itemData.money_number = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "money_price":
                        // The price stays a string and is never parsed as a number.
                        itemData.money_price = node.InnerText;
                        break;
                    case "coins_number":
                        itemData.coins_number = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "coins_price":
                        itemData.coins_price = XmlConvert.ToInt32(node.InnerText);
                        break;
                }
            }
            m_powerUpsShop.Add(itemData.id, itemData);
        }
    }

    //转盘抽奖
    void LoadLuckDrawCofigXml(string _path)
    {
        // The loader does not check that ids run from 1 without gaps or that the probabilities add
        // up to 100; any values in the file are accepted.
        m_luckDrawCofig.Clear();
        foreach (XmlNode data in GetDataNodes(_path, "Prize"))
        {
            LuckDrawCofigData prizeData = new LuckDrawCofigData();
            foreach (XmlNode node in data.ChildNodes)
            {
                switch (node.Name)
                {
                    case "id":
                        prizeData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "icon":
                        prizeData.icon = node.InnerText;
                        break;
                    case "number":
                        prizeData.number = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "probability":
                        prizeData.probability = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "give_type":
                        prizeData.give_type = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "give_id":
                        prizeData.give_id = XmlConvert.ToInt32(node.InnerText);
                        break;
                }
            }
            m_luckDrawCofig.Add(prizeData.id, prizeData);
        }
    }
}
