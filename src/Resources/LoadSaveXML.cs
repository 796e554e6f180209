/*
 * Keeps the player's save data in four Rijndael-encrypted, Base64-encoded XML files under the
 * persistent data path, and mirrors their contents in memory for lookups. On READ each file is
 * decrypted and parsed into playerConfigsData or a hashtable keyed by id. A missing file is
 * created first: PlayerConfigs is copied from streaming assets, and the other three are built from
 * ReadXml's tables with starting values. On SAVE the stored file is decrypted again, its existing
 * nodes are overwritten from memory, and it is encrypted back to the same path. Each READ path
 * adds one to a shared counter, and isLoaded turns true when that counter reaches four.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Text;

public class LoadSaveXML : Singleton<LoadSaveXML>
{
    /// <summary>
    /// Counts finished READ loads. Each of the four *Xml READ paths adds exactly one through
    /// DetectionLoadComplete.
    /// </summary>
    int loadXMLProgress = 0;
    const int loadXMLProgressAll = 4;
    /// <summary>
    /// Set only by DetectionLoadComplete; nothing here sets it back to false.
    /// </summary>
    public bool isLoaded = false;
    public PlayerConfigsData playerConfigsData = new PlayerConfigsData();
    /// <summary>
    /// Maps a level id (boxed int) to its LevelStarData. InitLevelStarData fills it and
    /// GetLevelStarData reads it.
    /// </summary>
    private Hashtable m_levelStarData = new Hashtable();
    /// <summary>
    /// Holds the id of the Level node being rewritten in SaveLevelStarData, carrying the value read
    /// from its "id" child to the sibling nodes after it.
    /// </summary>
    int saveLevelId;
    /// <summary>
    /// Maps a role id to its RoleIsHaveData. saveRoleId plays the same carrying role in
    /// SaveRoleIsHaveData.
    /// </summary>
    private Hashtable m_roleIsHaveData = new Hashtable();
    int saveRoleId;
    /// <summary>
    /// Maps an item id to its ItemPropData. saveItemId carries the current Item's id through
    /// SaveItemsPropData.
    /// </summary>
    private Hashtable m_itemsPropData = new Hashtable();
    int saveItemId;

    public LoadSaveXML()
    {
    }

    /// <summary>
    /// The *Xml methods test only for SAVE, so DEFAULT and READ both take the read path.
    /// </summary>
    public enum OperationXMLType
    {
        DEFAULT,
        SAVE,
        READ
    }

    /// <summary>
    /// Runs the four reads one after another on the calling thread. On first launch the level, role
    /// and item files are built from ReadXml's tables, so those tables must already be filled.
    /// </summary>
    public void LoadAllXMLData()
    {
        PlayerConfigsXml(OperationXMLType.READ);
        LevelStarDataXml(OperationXMLType.READ);
        RoleIsHaveDataXml(OperationXMLType.READ);
        ItemsPropDataXml(OperationXMLType.READ);
    }

    void DetectionLoadComplete()
    {
        loadXMLProgress += 1;
        // The test is for equality, so isLoaded flips on exactly the fourth call: the counter goes
        // 1, 2, 3, 4 across one LoadAllXMLData.
        if (loadXMLProgress == loadXMLProgressAll)
        {
            isLoaded = true;
        }
    }

    //加密 
    public string Encrypt(string _toE)
    {
        // The key is the UTF-8 bytes of this fixed string, so its byte length must be a valid
        // Rijndael key size (16, 24 or 32). Encrypt and Decrypt must use the same string, or saved
        // files no longer decrypt.
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_0123456789ABCDEF");
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        // ECB takes no IV, so the same text under this key always gives the same ciphertext, and
        // Decrypt needs nothing but the key.
        rDel.Mode = CipherMode.ECB;
        // PKCS7 pads to whole blocks of the default 16-byte Rijndael block. For example, 20 bytes
        // of UTF-8 become 32 bytes of ciphertext, which Base64 turns into 44 characters.
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(_toE);
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    //解密 
    public string Decrypt(string _toD)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_0123456789ABCDEF");
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        // FromBase64String throws FormatException if the stored text is not Base64.
        // TransformFinalBlock throws CryptographicException when the padding does not check out,
        // for example with a different key.
        byte[] toDecryptArray = Convert.FromBase64String(_toD);
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }

    private static string GetDataPath()
    {
        // The per-app writable folder where all four .dat files live.
        return Application.persistentDataPath;
    }

    private static string GetStreamingAssetsPath()
    {
        return Application.streamingAssetsPath;
    }

    /// <summary>
    /// Takes a full path; the *Xml methods pass paths under the persistent data folder.
    /// </summary>
    public bool HasFile(string _fileName)
    {
        return File.Exists(_fileName);
    }

    //XML读取
    string LoadXML(string _fileName)
    {
        // Reads the whole file as one string. File.OpenText throws if the file is missing, so a
        // SAVE call needs an earlier READ that created the file.
        StreamReader sr = File.OpenText(_fileName);
        string loadData = sr.ReadToEnd();
        sr.Close();
        return Decrypt(loadData);
    }

    //XML存储
    void SaveXML(string _fileName, string _thisData)
    {
        // File.CreateText replaces any existing file, so the previous save is overwritten.
        StreamWriter sw = File.CreateText(_fileName);
        sw.Write(Encrypt(_thisData));
        sw.Close();
    }

    //load文件
    private void Load(string _savePath, string _xmlName)
    {
        //打开文件    
        string filePath = string.Empty;
        // The source is the copy bundled in streaming assets; only PlayerConfigs.dat is created
        // this way.
        filePath = GetStreamingAssetsPath() + "/" + _xmlName;
        if (Application.platform != RuntimePlatform.Android)
            filePath = "file://" + filePath;

        WWW ww = new WWW(filePath);
        // Spins on the calling thread until WWW reports full progress, so Load returns only after
        // ww.text is available.
        while (ww.progress < 1) { }

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        // Setting InnerXml parses the downloaded text, so the bundled file must be plain,
        // well-formed XML and not encrypted.
        doc.InnerXml = ww.text;
        // Writes plain XML, which the next lines overwrite at the same path with the encrypted
        // text that LoadXML expects.
        doc.Save(GetDataPath() + "/" + _xmlName);

        //存储为PlayerConfigs.dat并加密
        StreamWriter sw = File.CreateText(GetDataPath() + "/" + _xmlName);
        sw.Write(Encrypt(doc.OuterXml));
        sw.Close();

        // On the first-run path the PlayerConfigs load is counted here instead of in
        // PlayerConfigsXml.
        DetectionLoadComplete();
    }

    //持久化数据
    public void PlayerConfigsXml(OperationXMLType type)
    {
        string xmlName = "PlayerConfigs.dat";
        string _thisLoadPath = GetDataPath() + "/" + xmlName;
        // SAVE re-reads the file from disk because SavePlayerConfigs only rewrites nodes that
        // already exist there. A field with no node in the file is never written.
        if (type == OperationXMLType.SAVE)
        {
            //保存玩游戏数据
            string toSaveXML = LoadXML(_thisLoadPath);
            SavePlayerConfigs(toSaveXML);
        }
        else
        {
            if (HasFile(_thisLoadPath))
            {
                string readSaveXML = LoadXML(_thisLoadPath);
                InitPlayerConfigs(readSaveXML);

                DetectionLoadComplete();
            }
            else
            {
                // First run: Load copies the bundled file, encrypts it to _thisLoadPath and counts
                // the load. The new file is then read like an existing one.
                Load(_thisLoadPath, xmlName);

                //读取存储为PlayerConfigs.dat并解密
                string readSaveXML = LoadXML(_thisLoadPath);
                InitPlayerConfigs(readSaveXML);
            }
        }
    }

    void InitPlayerConfigs(string xml)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        // Only direct children of the root are read. A child whose name matches no case is
        // skipped, and a field with no node keeps its current value in playerConfigsData.
        // XmlConvert throws on non-numeric or out-of-range text.
        XmlNodeList root = xmlDoc.DocumentElement.ChildNodes;

        //初始化
        foreach (XmlNode node in root)
        {
            //从xml文档中的第一个元素开始进行循环
            switch (node.Name)
            {
                case "level":
                    playerConfigsData.level = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "role":
                    playerConfigsData.role = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "newLevel":
                    playerConfigsData.newLevel = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "isPlaySound":
                    playerConfigsData.isPlaySound = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "isPlayVibrates":
                    playerConfigsData.isPlayVibrates = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "adsCoinsTimes":
                    playerConfigsData.adsCoinsTimes = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "adsGiftTimes":
                    playerConfigsData.adsGiftTimes = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "coinsGiftTimes":
                    playerConfigsData.coinsGiftTimes = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "adsShieldTimes":
                    playerConfigsData.adsShieldTimes = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "adsEnergyTimes":
                    playerConfigsData.adsEnergyTimes = XmlConvert.ToInt32(node.InnerText);
                    break;
                case "adsEnergyTimeStamp":
                    playerConfigsData.adsEnergyTimeStamp = XmlConvert.ToInt64(node.InnerText);
                    break;
                case "adsGiftTimeStamp":
                    playerConfigsData.adsGiftTimeStamp = XmlConvert.ToInt64(node.InnerText);
                    break;
                case "lastTimeStamp":
                    playerConfigsData.lastTimeStamp = XmlConvert.ToInt64(node.InnerText);
                    break;
                case "isNew":
                    playerConfigsData.isNew = XmlConvert.ToInt32(node.InnerText);
                    break;
            }
        }
    }

    //保存游戏数据
    void SavePlayerConfigs(string xml)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        // Walks the same direct children as InitPlayerConfigs, replacing each known node's text
        // with the matching in-memory field.
        XmlNodeList root = xmlDoc.DocumentElement.ChildNodes;

        //初始化
        foreach (XmlNode node in root)
        {
            //从xml文档中的第一个元素开始进行循环
            switch (node.Name)
            {
                case "level":
                    node.InnerText = playerConfigsData.level.ToString();
                    break;
                case "role":
                    node.InnerText = playerConfigsData.role.ToString();
                    break;
                case "newLevel":
                    node.InnerText = playerConfigsData.newLevel.ToString();
                    break;
                case "isPlaySound":
                    node.InnerText = playerConfigsData.isPlaySound.ToString();
                    break;
                case "isPlayVibrates":
                    node.InnerText = playerConfigsData.isPlayVibrates.ToString();
                    break;
                case "adsCoinsTimes":
                    node.InnerText = playerConfigsData.adsCoinsTimes.ToString();
                    break;
                case "adsGiftTimes":
                    node.InnerText = playerConfigsData.adsGiftTimes.ToString();
                    break;
                case "coinsGiftTimes":
                    node.InnerText = playerConfigsData.coinsGiftTimes.ToString();
                    break;
                case "adsShieldTimes":
                    node.InnerText = playerConfigsData.adsShieldTimes.ToString();
                    break;
                case "adsEnergyTimes":
                    node.InnerText = playerConfigsData.adsEnergyTimes.ToString();
                    break;
                case "adsEnergyTimeStamp":
                    node.InnerText = playerConfigsData.adsEnergyTimeStamp.ToString();
                    break;
                case "adsGiftTimeStamp":
                    node.InnerText = playerConfigsData.adsGiftTimeStamp.ToString();
                    break;
                case "lastTimeStamp":
                    node.InnerText = playerConfigsData.lastTimeStamp.ToString();
                    break;
                case "isNew":
                    node.InnerText = playerConfigsData.isNew.ToString();
                    break;
            }
        }
        // The edited document is encrypted by SaveXML and replaces the file it was read from.
        SaveXML(GetDataPath() + "/PlayerConfigs.dat", xmlDoc.OuterXml);
    }

    #region LeveStarData.xml
    //创建关卡星级数据文件
    private void CreatLevelStarDataXml(string _xmlName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
        xmlDoc.AppendChild(xmldecl);
        XmlElement root = xmlDoc.CreateElement("", "Gen", "");
        xmlDoc.AppendChild(root);

        XmlNode configsNode = xmlDoc.SelectSingleNode("Gen");
        // Writes one Level entry per key of ReadXml's m_LevelMapDataInfo, with the id taken from
        // the value's id field. The id child is appended first, which SaveLevelStarData depends
        // on.
        foreach (int _mapId in Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Keys)
        {
            XmlElement xeChild0 = xmlDoc.CreateElement("Level");
            XmlElement xeChild00 = xmlDoc.CreateElement("id");
            xeChild00.InnerText = Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[_mapId].id.ToString();
            xeChild0.AppendChild(xeChild00);
            XmlElement xeChild01 = xmlDoc.CreateElement("isPass");
            // New levels start not passed, with zero stars and the reward not taken.
            xeChild01.InnerText = "0";
            xeChild0.AppendChild(xeChild01);
            XmlElement xeChild02 = xmlDoc.CreateElement("starNum");
            xeChild02.InnerText = "0";
            xeChild0.AppendChild(xeChild02);
            XmlElement xeChild03 = xmlDoc.CreateElement("isGetReward");
            xeChild03.InnerText = "0";
            xeChild0.AppendChild(xeChild03);

            configsNode.AppendChild(xeChild0);
        }

        // As in Load, this plain save is overwritten right away with the encrypted text.
        xmlDoc.Save(GetDataPath() + "/" + _xmlName);

        //存储为LevelStarData.dat并加密
        StreamWriter sw = File.CreateText(GetDataPath() + "/" + _xmlName);
        sw.Write(Encrypt(xmlDoc.OuterXml));
        sw.Close();
    }

    public void LevelStarDataXml(OperationXMLType _type)
    {
        string xmlName = "LevelStarData.dat";
        string _thisLoadPath = GetDataPath() + "/" + xmlName;
        if (_type == OperationXMLType.SAVE)
        {
            //保存玩游戏数据
            string toSaveXML = LoadXML(_thisLoadPath);
            SaveLevelStarData(toSaveXML);
        }
        else
        {
            if (HasFile(_thisLoadPath))
            {
                string readSaveXML = LoadXML(_thisLoadPath);
                InitLevelStarData(readSaveXML);

                DetectionLoadComplete();
            }
            else
            {
                CreatLevelStarDataXml(xmlName);

                // Here the load is counted before the new file is parsed. The outcome matches the
                // other branch because everything runs synchronously inside this call.
                DetectionLoadComplete();

                //读取存储为LevelStarData.dat并解密
                string readSaveXML = LoadXML(_thisLoadPath);
                InitLevelStarData(readSaveXML);
            }
        }
    }

    void InitLevelStarData(string xml)
    {
        // Clearing first lets a repeated read replace entries instead of failing on existing keys.
        // Hashtable.Add still throws ArgumentException if one file holds the same id twice.
        m_levelStarData.Clear();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        XmlElement root = xmlDoc.DocumentElement;

        // GetElementsByTagName finds Level elements at any depth. A child missing from a Level
        // leaves that field at 0.
        foreach (XmlNode data in root.GetElementsByTagName("Level"))
        {
            LevelStarData _levelStarData = new LevelStarData();

            XmlNodeList keyInfo = data.ChildNodes;
            foreach (XmlNode node in keyInfo)
            {
                switch (node.Name)
                {
                    case "id":
                        _levelStarData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isPass":
                        _levelStarData.isPass = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "starNum":
                        _levelStarData.starNum = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isGetReward":
                        _levelStarData.isGetReward = XmlConvert.ToInt32(node.InnerText);
                        break;
                }
            }

            m_levelStarData.Add(_levelStarData.id, _levelStarData);
        }
    }

    //保存游戏数据
    void SaveLevelStarData(string xml)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode data in root.GetElementsByTagName("Level"))
        {
            XmlNodeList keyInfo = data.ChildNodes;
            foreach (XmlNode node in keyInfo)
            {
                switch (node.Name)
                {
                    case "id":
                        // Within each Level the id must come before isPass, starNum and
                        // isGetReward. Otherwise those nodes are filled from the previous level's
                        // id, or from 0 for the first level.
                        saveLevelId = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isPass":
                        // GetLevelStarData returns null for an id missing from m_levelStarData,
                        // which makes this line throw NullReferenceException. Every id in the file
                        // must therefore have been read in first.
                        node.InnerText = GetLevelStarData(saveLevelId).isPass.ToString();
                        break;
                    case "starNum":
                        node.InnerText = GetLevelStarData(saveLevelId).starNum.ToString();
                        break;
                    case "isGetReward":
                        node.InnerText = GetLevelStarData(saveLevelId).isGetReward.ToString();
                        break;
                }
            }
        }
        // Encrypts the edited document and replaces LevelStarData.dat with it.
        SaveXML(GetDataPath() + "/LevelStarData.dat", xmlDoc.OuterXml);
    }

    //获取关卡星级数据
    public LevelStarData GetLevelStarData(int _id)
    {
        // Hashtable's indexer returns null for a missing key, so an unknown id yields null rather
        // than an exception.
        return (LevelStarData)m_levelStarData[_id];
    }

    public int GetLevelStarDataHasKeyCount()
    {
        // Gives the number of distinct level ids read from LevelStarData.dat.
        return m_levelStarData.Keys.Count;
    }
    #endregion

    #region RoleIsHaveData.xml
    //创建角色已拥有数据文件
    private void CreatRoleIsHaveDataXml(string _xmlName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
        xmlDoc.AppendChild(xmldecl);
        XmlElement root = xmlDoc.CreateElement("", "Gen", "");
        xmlDoc.AppendChild(root);

        XmlNode configsNode = xmlDoc.SelectSingleNode("Gen");
        // Writes one Role entry per key of ReadXml's m_roleShop, with the id child first for
        // SaveRoleIsHaveData.
        foreach (int _roleId in Singleton<ReadXml>.GetInstance().m_roleShop.Keys)
        {
            XmlElement xeChild0 = xmlDoc.CreateElement("Role");
            XmlElement xeChild00 = xmlDoc.CreateElement("id");
            xeChild00.InnerText = _roleId.ToString();
            xeChild0.AppendChild(xeChild00);
            XmlElement xeChild01 = xmlDoc.CreateElement("isHave");
            // Id 1001 is the only role written as owned at creation; every other role starts with
            // isHave 0. All roles start with 0 chips.
            if (_roleId == 1001)
            {
                xeChild01.InnerText = "1";
            }
            else
            {
                xeChild01.InnerText = "0";
            }
            xeChild0.AppendChild(xeChild01);
            XmlElement xeChild02 = xmlDoc.CreateElement("chips");
            xeChild02.InnerText = "0";
            xeChild0.AppendChild(xeChild02);

            configsNode.AppendChild(xeChild0);
        }

        xmlDoc.Save(GetDataPath() + "/" + _xmlName);

        //存储为RoleIsHaveData.dat并加密
        StreamWriter sw = File.CreateText(GetDataPath() + "/" + _xmlName);
        sw.Write(Encrypt(xmlDoc.OuterXml));
        sw.Close();
    }

    public void RoleIsHaveDataXml(OperationXMLType _type)
    {
        string xmlName = "RoleIsHaveData.dat";
        string _thisLoadPath = GetDataPath() + "/" + xmlName;
        if (_type == OperationXMLType.SAVE)
        {
            //保存玩游戏数据
            string toSaveXML = LoadXML(_thisLoadPath);
            SaveRoleIsHaveData(toSaveXML);
        }
        else
        {
            if (HasFile(_thisLoadPath))
            {
                string readSaveXML = LoadXML(_thisLoadPath);
                InitRoleIsHaveData(readSaveXML);

                DetectionLoadComplete();
            }
            else
            {
                CreatRoleIsHaveDataXml(xmlName);

                DetectionLoadComplete();

                //读取存储为RoleIsHaveData.dat并解密
                string readSaveXML = LoadXML(_thisLoadPath);
                InitRoleIsHaveData(readSaveXML);
            }
        }
    }

    void InitRoleIsHaveData(string xml)
    {
        // Clearing first means a repeated read replaces entries, while a duplicate id within one
        // file makes Add throw.
        m_roleIsHaveData.Clear();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode data in root.GetElementsByTagName("Role"))
        {
            RoleIsHaveData _roleIsHaveData = new RoleIsHaveData();

            XmlNodeList keyInfo = data.ChildNodes;
            foreach (XmlNode node in keyInfo)
            {
                switch (node.Name)
                {
                    case "id":
                        _roleIsHaveData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isHave":
                        _roleIsHaveData.isHave = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "chips":
                        _roleIsHaveData.chips = XmlConvert.ToInt32(node.InnerText);
                        break;
                }
            }

            m_roleIsHaveData.Add(_roleIsHaveData.id, _roleIsHaveData);
        }
    }

    //保存游戏数据
    void SaveRoleIsHaveData(string xml)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode data in root.GetElementsByTagName("Role"))
        {
            XmlNodeList keyInfo = data.ChildNodes;
            foreach (XmlNode node in keyInfo)
            {
                switch (node.Name)
                {
                    case "id":
                        // Same ordering rule as for levels: the id must come before isHave and
                        // chips, or the wrong role's values are written.
                        saveRoleId = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isHave":
                        // A role id in the file that was never read in gives null here and a
                        // NullReferenceException.
                        node.InnerText = GetRoleIsHaveData(saveRoleId).isHave.ToString();
                        break;
                    case "chips":
                        node.InnerText = GetRoleIsHaveData(saveRoleId).chips.ToString();
                        break;
                }
            }
        }
        SaveXML(GetDataPath() + "/RoleIsHaveData.dat", xmlDoc.OuterXml);
    }

    //获取角色是否拥有
    public RoleIsHaveData GetRoleIsHaveData(int _id)
    {
        // Returns null for a role id that was never read in.
        return (RoleIsHaveData)m_roleIsHaveData[_id];
    }
    #endregion

    #region ItemsPropData.xml
    //创建道具数据文件
    private void CreatItemsPropDataXml(string _xmlName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
        xmlDoc.AppendChild(xmldecl);
        XmlElement root = xmlDoc.CreateElement("", "Gen", "");
        xmlDoc.AppendChild(root);

        XmlNode configsNode = xmlDoc.SelectSingleNode("Gen");
        // Writes one Item entry per key of ReadXml's m_powerUpsShop, with the id child first.
        foreach (int _itemId in Singleton<ReadXml>.GetInstance().m_powerUpsShop.Keys)
        {
            XmlElement xeChild0 = xmlDoc.CreateElement("Item");
            XmlElement xeChild00 = xmlDoc.CreateElement("id");
            xeChild00.InnerText = _itemId.ToString();
            xeChild0.AppendChild(xeChild00);
            XmlElement xeChild01 = xmlDoc.CreateElement("number");
            // Starting stock is 3 for PROP_ENERGY, 2 for PROP_SHIELD, 500 for PROP_COINS and 0 for
            // any other id. These case labels must be compile-time constants.
            switch (_itemId)
            {
                case BaseConfigs.PROP_ENERGY:
                    xeChild01.InnerText = "3";
                    break;
                case BaseConfigs.PROP_SHIELD:
                    xeChild01.InnerText = "2";
                    break;
                case BaseConfigs.PROP_COINS:
                    xeChild01.InnerText = "500";
                    break;
                default:
                    xeChild01.InnerText = "0";
                    break;
            }
            xeChild0.AppendChild(xeChild01);
            XmlElement xeChild02 = xmlDoc.CreateElement("isOnceBuy");
            // isOnceBuy is 1 only for PROP_REMOVEADS, and isHave starts at 0 for every item.
            if (_itemId == BaseConfigs.PROP_REMOVEADS)
            {
                xeChild02.InnerText = "1";
            }
            else
            {
                xeChild02.InnerText = "0";
            }
            xeChild0.AppendChild(xeChild02);
            XmlElement xeChild03 = xmlDoc.CreateElement("isHave");
            xeChild03.InnerText = "0";
            xeChild0.AppendChild(xeChild03);

            configsNode.AppendChild(xeChild0);
        }

        xmlDoc.Save(GetDataPath() + "/" + _xmlName);

        //存储为ItemsPropData.dat并加密
        StreamWriter sw = File.CreateText(GetDataPath() + "/" + _xmlName);
        sw.Write(Encrypt(xmlDoc.OuterXml));
        sw.Close();
    }

    public void ItemsPropDataXml(OperationXMLType _type)
    {
        string xmlName = "ItemsPropData.dat";
        string _thisLoadPath = GetDataPath() + "/" + xmlName;
        if (_type == OperationXMLType.SAVE)
        {
            //保存玩游戏数据
            string toSaveXML = LoadXML(_thisLoadPath);
            SaveItemsPropData(toSaveXML);
        }
        else
        {
            if (HasFile(_thisLoadPath))
            {
                string readSaveXML = LoadXML(_thisLoadPath);
                InitItemsPropData(readSaveXML);

                DetectionLoadComplete();
            }
            else
            {
                CreatItemsPropDataXml(xmlName);

                DetectionLoadComplete();

                //读取存储为ItemsPropData.dat并解密
                string readSaveXML = LoadXML(_thisLoadPath);
                InitItemsPropData(readSaveXML);
            }
        }
    }

    void InitItemsPropData(string xml)
    {
        // Same clear-then-add rule as the other tables; a duplicate item id in the file throws
        // ArgumentException.
        m_itemsPropData.Clear();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode data in root.GetElementsByTagName("Item"))
        {
            ItemPropData _itemsPropData = new ItemPropData();

            XmlNodeList keyInfo = data.ChildNodes;
            foreach (XmlNode node in keyInfo)
            {
                switch (node.Name)
                {
                    case "id":
                        _itemsPropData.id = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "number":
                        _itemsPropData.number = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isOnceBuy":
                        _itemsPropData.isOnceBuy = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "isHave":
                        _itemsPropData.isHave = XmlConvert.ToInt32(node.InnerText);
                        break;
                }
            }

            m_itemsPropData.Add(_itemsPropData.id, _itemsPropData);
        }
    }

    //保存游戏数据
    void SaveItemsPropData(string xml)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode data in root.GetElementsByTagName("Item"))
        {
            XmlNodeList keyInfo = data.ChildNodes;
            foreach (XmlNode node in keyInfo)
            {
                switch (node.Name)
                {
                    case "id":
                        // The id must precede number, isOnceBuy and isHave inside each Item, and
                        // every id must exist in m_itemsPropData, or GetItemsPropData returns null
                        // and the next case throws.
                        saveItemId = XmlConvert.ToInt32(node.InnerText);
                        break;
                    case "number":
                        node.InnerText = GetItemsPropData(saveItemId).number.ToString();
                        break;
                    case "isOnceBuy":
                        node.InnerText = GetItemsPropData(saveItemId).isOnceBuy.ToString();
                        break;
                    case "isHave":
                        node.InnerText = GetItemsPropData(saveItemId).isHave.ToString();
                        break;
                }
            }
        }
        SaveXML(GetDataPath() + "/ItemsPropData.dat", xmlDoc.OuterXml);
    }

    //获取道具数据
    public ItemPropData GetItemsPropData(int _id)
    {
        // Returns null for an item id that was never read in.
        return (ItemPropData)m_itemsPropData[_id];
    }
    #endregion
}

/// <summary>
/// Plain holder that InitPlayerConfigs fills and SavePlayerConfigs writes back, matching fields to
/// XML nodes by name. The switch flags are stored as ints rather than bools.
/// </summary>
public class PlayerConfigsData
{
    //玩家等级
    public int level;
    //当前选中角色
    public int role;
    //新开放等级
    public int newLevel;
    //设置中音效开关
    public int isPlaySound;
    //设置中振动开关
    public int isPlayVibrates;
    //当日观看广告(金币)的次数
    public int adsCoinsTimes;
    //当日观看广告(每日礼物)的次数
    public int adsGiftTimes;
    //当日领取金币(每日礼物)的次数
    public int coinsGiftTimes;
    //当日使用广告 免费护盾的次数
    public int adsShieldTimes;
    //当日使用广告 免费体力的次数
    public int adsEnergyTimes;
    //使用免费体力时间戳
    public long adsEnergyTimeStamp;
    //使用每日广告时间戳
    public long adsGiftTimeStamp;
    //做新手最近退出游戏的时间戳
    public long lastTimeStamp;
    //新手引导
    public int isNew;
}

/// <summary>
/// One row of RoleIsHaveData.dat, stored in m_roleIsHaveData under its id. isHave is written as 1
/// or 0, and chips starts at 0 when the file is created.
/// </summary>
public class RoleIsHaveData
{
    public int id;
    public int isHave;
    public int chips;
}
