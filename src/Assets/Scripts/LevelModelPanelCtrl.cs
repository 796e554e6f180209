/*
 * Builds and drives the level-select map. Awake creates one button per key in ReadXml's level map
 * data, path line segments between them and a final "ComingSoon" button, all under the scroll
 * content. Start tiles sea backgrounds to fit the laid-out content and, 0.15 s later, turns off
 * vertical scrolling when isNew is 0. Each enable sets the content offset from newLevel, shows or
 * hides the shield icon and stores the first button in BaseConfigs. LateUpdate shows the sea
 * background and makes it follow the content only while the content is moving, and it refreshes
 * the gift tip every frame. Clicking a level stores it and opens LevelStartPanel.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************
/// <summary>
/// 关卡选择界面控制器
/// </summary>
//*****************************
public class LevelModelPanelCtrl : UIManage
{
    private string patn_btn_level = "Prefab/UI/Btn_level";
    private string path_levelLine = "Prefab/UI/LevelLine";
    private GameObject pool_btn_level;
    private GameObject LevelScroll;
    private GameObject openGift;
    private GameObject freeShield;
    private GameObject seaBg;

    //滚动面板容器上一个y坐标值和这个y坐标值
    private float pBLLastY;
    private float pBLCurrY;

    private float yPos;
    //行数num
    private int levelNum;
    //行数
    private int levelLineIndex;
    /// <summary>
    /// Holds the most recently created line; LoadLevelBtn uses it to hide the image of the extra
    /// final line.
    /// </summary>
    private GameObject levelLine;

    void Awake()
    {
        LevelScroll = transform.Find("LevelView/LevelScroll").gameObject;
        pool_btn_level = LevelScroll.transform.Find("Viewport/Content").gameObject;
        seaBg = LevelScroll.transform.Find("Viewport/SeaBg").gameObject;
        openGift = transform.Find("Image_gift").gameObject;
        freeShield = transform.Find("Image_shield").gameObject;

        // Buttons are built in Awake so the content already has children when OnEnable positions
        // it and reads GetChild(0).
        LoadLevelBtn();
    }

    void Start()
    {
        // Runs in Start, after every button and line exists, because LoadSeaBg measures the
        // content's laid-out height.
        LoadSeaBg();

        // Delayed by 0.15 s. The CancelInvoke inside the method drops any other pending call, so
        // it runs once.
        Invoke("NewPlayerChange", 0.15f);
    }

    //新手程序变化
    private void NewPlayerChange()
    {
        CancelInvoke("NewPlayerChange");

        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isNew == 0)
        {
            LevelScroll.GetComponent<ScrollRect>().vertical = false;
        }
    }

    private void OnEnable()
    {
        // For example, 60 levels with newLevel 12 give (60 − 12) × 579 = 27792. When newLevel
        // equals the level count, the offset is 0.
        yPos = (Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Count - Singleton<LoadSaveXML>.GetInstance().playerConfigsData.newLevel) * 579;
        pool_btn_level.transform.localPosition = new Vector3(0, yPos, 0);

        // Zero or negative times hide the shield icon; any positive count shows it.
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes <= 0)
        {
            freeShield.SetActive(false);
        }
        else
        {
            freeShield.SetActive(true);
        }

        //保存一个物体用作动画
        Singleton<BaseConfigs>.GetInstance().level_1_btn = pool_btn_level.transform.GetChild(0).gameObject;

        // GetChild(0) above is the first level button, because the first level adds its line after
        // the button.
        ResetGiftTip();
    }

    //获取物体布局后尺寸
    public Vector2 GetPreferredSize(GameObject obj)
    {
        // Rebuilding first makes the layout values include children added this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
        return new Vector2(HandleSelfFittingAlongAxis(0, obj), HandleSelfFittingAlongAxis(1, obj));
    }

    private float HandleSelfFittingAlongAxis(int axis, GameObject obj)
    {
        // Requires a ContentSizeFitter on obj. MinSize returns the minimum size; every other fit
        // mode returns the preferred size.
        ContentSizeFitter.FitMode fitting = (axis == 0 ? obj.GetComponent<ContentSizeFitter>().horizontalFit : obj.GetComponent<ContentSizeFitter>().verticalFit);
        if (fitting == ContentSizeFitter.FitMode.MinSize)
            return LayoutUtility.GetMinSize(obj.GetComponent<RectTransform>(), axis);
        else
            return LayoutUtility.GetPreferredSize(obj.GetComponent<RectTransform>(), axis);
    }

    private void ResetGiftTip()
    {
        // The tip shows if the gift timer is ready, ad gift times remain, or coin gift times
        // remain; otherwise it is hidden. Each branch checks the current state before calling
        // SetActive.
        if (MonoSingleton<TimeManage>.GetInstance().isCanOpenGift)
        {
            if (!openGift.transform.Find("tip").gameObject.activeInHierarchy)
            {
                openGift.transform.Find("tip").gameObject.SetActive(true);
            }
        }
        else if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimes > 0)
        {
            if (!openGift.transform.Find("tip").gameObject.activeInHierarchy)
            {
                openGift.transform.Find("tip").gameObject.SetActive(true);
            }
        }
        else if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.coinsGiftTimes > 0)
        {
            if (!openGift.transform.Find("tip").gameObject.activeInHierarchy)
            {
                openGift.transform.Find("tip").gameObject.SetActive(true);
            }
        }
        else
        {
            if (openGift.transform.Find("tip").gameObject.activeInHierarchy)
            {
                openGift.transform.Find("tip").gameObject.SetActive(false);
            }
        }
    }

    private void LateUpdate()
    {
        // Equal y values in two frames in a row mean the content is not moving, and the sea
        // background is hidden.
        pBLLastY = pBLCurrY;
        pBLCurrY = pool_btn_level.transform.localPosition.y;

        if (pBLLastY == pBLCurrY)
        {
            if (seaBg.activeInHierarchy)
            {
                seaBg.SetActive(false);
            }
        }
        else
        {
            if (!seaBg.activeInHierarchy)
            {
                seaBg.SetActive(true);
            }

            // x stays at 540 and y follows the content, so the tiles scroll with the buttons.
            seaBg.transform.localPosition = new Vector3(540, pool_btn_level.transform.localPosition.y, 0);
        }

        // Runs every frame so the tip follows timer and count changes while the panel stays open.
        ResetGiftTip();
    }

    //加载关卡按钮
    private void LoadLevelBtn()
    {
        foreach (int levelId in Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Keys)
        {
            //btn_level_x图片x的数量
            int numberItem = Random.Range(1, 4);

            // Odd counts add a line after the button and even counts add one before it, so the
            // children run B1, L1, L2, B2, B3, L3, L4, B4.
            levelLineIndex++;
            if (levelLineIndex % 2 == 0)
            {
                CreatLevelLine();
            }

            GameObject level = Instantiate(Resources.Load(patn_btn_level)) as GameObject;
            level.transform.SetParent(pool_btn_level.transform, true);
            level.name = levelId.ToString();
            levelNum++;
            //按钮数字修改
            level.GetComponentInChildren<Text>().text = levelId.ToString();
            // There are three states. A passed level is clickable with its earned stars lit; the
            // newLevel level is clickable without stars; every other level is locked and shows the
            // notClick overlay.
            if (Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(levelId).isPass == 1)
            {
                level.transform.Find("Icon").GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/Btn/btn_level_" + numberItem + "_canClick");
                level.GetComponent<Button>().interactable = true;

                // starNum must not exceed the number of StarList children, or GetChild throws.
                for (int j = 0; j < Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(levelId).starNum; j++)
                {
                    level.transform.Find("StarList").GetChild(j).Find("star_up").gameObject.SetActive(true);
                }
            }
            else if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.newLevel == levelId)
            {
                level.transform.Find("Icon").GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/Btn/btn_level_" + numberItem + "_canClick");
                level.GetComponent<Button>().interactable = true;
            }
            else
            {
                level.transform.Find("Icon").GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/Btn/btn_level_" + numberItem + "_notClick");
                level.GetComponent<Button>().interactable = false;
                level.transform.Find("notClick").gameObject.SetActive(true);
            }

            //初始化事件
            level.GetComponent<Button>().onClick.AddListener(() =>{
                // The level comes from the object's name, which was set to levelId, rather than
                // from a captured variable, so renaming the object changes which level a click
                // opens.
                Btn_levelClick(int.Parse(level.name));
            });

            if (levelLineIndex % 2 != 0)
            {
                CreatLevelLine();
            }
            // levelLineIndex is the one-based position, so this runs once, on the last key.
            if (levelLineIndex == Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Count)
            {
                if (levelLineIndex % 2 != 0)
                {
                    // This is a second line with the same index after the one added above, with
                    // its Image disabled, so the final odd level also ends with two lines.
                    CreatLevelLine();
                    levelLine.GetComponentInChildren<Image>().enabled = false;
                }

                GameObject comingSoonBtn = Instantiate(Resources.Load(patn_btn_level)) as GameObject;
                comingSoonBtn.transform.SetParent(pool_btn_level.transform, true);

                // Reuses the last level's random variant, in its locked form.
                comingSoonBtn.transform.Find("Icon").GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/Btn/btn_level_" + numberItem + "_notClick");
                comingSoonBtn.transform.Find("StarList").gameObject.SetActive(false);
                comingSoonBtn.transform.Find("levelNumber").GetComponent<RectTransform>().sizeDelta = new Vector2(458,96);
                comingSoonBtn.GetComponentInChildren<Text>().text = "ComingSoon";
                comingSoonBtn.GetComponentInChildren<Text>().fontSize = 60;
                comingSoonBtn.GetComponent<Button>().interactable = false;
            }
        }
    }

    //加载海洋背景
    private void LoadSeaBg()
    {
        // Integer division truncates. For example, content 5000 tall gives 2, and the loop places
        // 3 tiles at y 0, −1920 and −3840.
        int bgCount = (int)(GetPreferredSize(pool_btn_level).y / 1920);
        for (int i = 0; i < bgCount + 1; i++)
        {
            GameObject sB = Instantiate(Resources.Load("Prefab/UI/SeaBg")) as GameObject;
            sB.transform.SetParent(seaBg.transform, true);
            sB.transform.localPosition = new Vector3(0, -i * 1920, 0);
        }
    }

    //加载行
    private void CreatLevelLine()
    {
        levelLine = Instantiate(Resources.Load(path_levelLine)) as GameObject;
        levelLine.transform.SetParent(pool_btn_level.transform, true);

        // The line is mirrored according to the count when it was created, so in each pair the
        // odd-numbered line stays unflipped and the even-numbered one is flipped.
        levelLine.GetComponent<LevelLineCtrl>().InitState(levelLineIndex);
    }

    //关卡按钮事件
    private void Btn_levelClick(int _key)
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // Stored on the shared BaseConfigs before the start panel is activated.
        Singleton<BaseConfigs>.GetInstance().currentLevel = _key;
        transform.Find("LevelStartPanel").gameObject.SetActive(true);
    }
}
