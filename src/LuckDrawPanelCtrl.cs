/*
 * Builds a prize wheel from the luck-draw config and spins it to a weighted random prize.
 * LoadLuckDraw runs once from Awake: it places one icon and one count label per entry at equal
 * angles around the wheel, and it records each entry's angle range and a running total of
 * probabilities. StartRotate, run on enable and by the start button, rolls 0–99 and maps the roll
 * through the totals to a slice. It then spins the background with iTween by five full turns plus
 * a random angle inside that slice. RotateCallBack highlights the prize and GetReward shows
 * CongratulationsPanel one second later before closing the wheel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckDrawPanelCtrl : UIManage
{
    private GameObject luckDrawBK;//生成预制体背景
    private GameObject lines;
    private GameObject items;
    private GameObject itemsDisNumText;//奖励的数量
    private Button btn_startLuckDraw;//开启抽奖按钮
    private Button btn_exit;

    private string loadLinePath;//预制体的路径
    private string loadItemPath;
    private string loadItemDisTextPath;
    private float includedAngle;
    private float includedAngle_half;
    private float includedAngle_change;

    private float[][] itemsAngleRange;//每个项目角度的范围
    private int itemsAngleRange_index;

    private GameObject congratulationsPanel;

    /// <summary>
    /// Cumulative probability thresholds, one per entry in key order, filled by LoadLuckDraw and
    /// searched by StartRotate.
    /// </summary>
    private List<int> randomProbabilityList = new List<int>();
    private Hashtable itweenHas = new Hashtable();

    private bool isRotating = false;

    void Awake()
    {
        loadLinePath = "Prefab/UI/LuckDraw_line";//切片的预制体
        loadItemPath = "Prefab/UI/LuckDraw_item";
        loadItemDisTextPath = "Prefab/UI/LuckDrawDisNumText";

        luckDrawBK = transform.Find("LuckDrawBK").gameObject;
        lines = luckDrawBK.transform.Find("Lines").gameObject;
        items = luckDrawBK.transform.Find("Items").gameObject;
        itemsDisNumText = luckDrawBK.transform.Find("ItemsDisNumText").gameObject;
        btn_startLuckDraw = transform.Find("Btn_startLuckDraw").GetComponent<Button>();
        btn_startLuckDraw.onClick.AddListener(Btn_startLuckDrawClick);
        btn_exit = transform.Find("Btn_exit").GetComponent<Button>();
        btn_exit.onClick.AddListener(Btn_exitClick);

        congratulationsPanel = transform.parent.Find("CongratulationsPanel").gameObject;

        LoadLuckDraw();
    }

    void OnEnable()
    {
        // The wheel starts spinning as soon as the panel opens, without waiting for the button.
        StartRotate();
    }

    void LoadLuckDraw()
    {
        // Each slice spans 360 / Count degrees; with 8 entries that is 45°, so each slice extends
        // 22.5° either side of its icon.
        includedAngle = 180 / (Singleton<ReadXml>.GetInstance().m_luckDrawCofig.Count * 0.5f);
        includedAngle_half = includedAngle * 0.5f;
        includedAngle_change = 0f;
        itemsAngleRange = new float[Singleton<ReadXml>.GetInstance().m_luckDrawCofig.Count][];
        itemsAngleRange_index = 0;
        foreach (int i in Singleton<ReadXml>.GetInstance().m_luckDrawCofig.Keys)
        {
            GameObject item = Instantiate(Resources.Load(loadItemPath)) as GameObject;
            item.transform.SetParent(items.transform, true);
            item.transform.localPosition = Vector3.zero;
            item.GetComponent<Image>().sprite = Resources.Load("Image/UI/" + Singleton<ReadXml>.GetInstance().m_luckDrawCofig[i].icon, typeof(Sprite)) as Sprite;
            // Angles are measured clockwise from the top, so at 0° the icon sits at (0, 330) and
            // at 45° near (233, 233); labels use a 200 radius on the same angle.
            float itemX = 330 * Mathf.Sin(includedAngle_change * Mathf.PI / 180);
            float itemY = 330 * Mathf.Cos(includedAngle_change * Mathf.PI / 180);
            item.transform.localPosition = new Vector3(itemX, itemY, 0);
            // The negative z angle turns each icon and label to face outward along its own spoke.
            item.transform.eulerAngles = new Vector3(0, 0, -includedAngle_change);

            GameObject itemDisNumText = Instantiate(Resources.Load(loadItemDisTextPath)) as GameObject;
            itemDisNumText.transform.SetParent(itemsDisNumText.transform, true);
            itemDisNumText.transform.localPosition = Vector3.zero;
            itemDisNumText.GetComponent<Text>().text = "X " + Singleton<ReadXml>.GetInstance().m_luckDrawCofig[i].number;
            float itemDisNumTextX = 200 * Mathf.Sin(includedAngle_change * Mathf.PI / 180);
            float itemDisNumTextY = 200 * Mathf.Cos(includedAngle_change * Mathf.PI / 180);
            itemDisNumText.transform.localPosition = new Vector3(itemDisNumTextX, itemDisNumTextY, 0);
            itemDisNumText.transform.eulerAngles = new Vector3(0, 0, -includedAngle_change);

            // The slice for entry n covers its centre angle ±half a slice; for 45° slices entry 1
            // covers 22.5° to 67.5°.
            itemsAngleRange[itemsAngleRange_index] = new float[2];
            itemsAngleRange[itemsAngleRange_index][0] = includedAngle_change - includedAngle_half;
            itemsAngleRange[itemsAngleRange_index][1] = includedAngle_change + includedAngle_half;
            
            // Probabilities 30, 50 and 20 give thresholds 30, 80 and 100, so the weights are meant
            // to add up to 100 to cover the 0–99 roll.
            diZeng += Singleton<ReadXml>.GetInstance().m_luckDrawCofig[i].probability;
            randomProbabilityList.Add(diZeng);

            includedAngle_change += includedAngle;
            itemsAngleRange_index++;
        }
    }

    void Btn_startLuckDrawClick()
    {
        btn_startLuckDraw.interactable = false;
        StartRotate();
    }

    void Btn_exitClick()
    {
        // Stopping the tween and zeroing the rotation lets the next spin start from the layout's
        // original angle.
        iTween.Stop(luckDrawBK);
        luckDrawBK.transform.eulerAngles = Vector3.zero;
        btn_startLuckDraw.interactable = true;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the iTween arguments: z is a rotation added on top of the current angle, and the
    /// completion callback is sent to this panel.
    /// </summary>
    void ConfigHas(float _z, float _time, iTween.EaseType _easeType, string _callBackName = "")
    {
        itweenHas.Clear();
        itweenHas.Add("z", _z);
        itweenHas.Add("time", _time);
        itweenHas.Add("easetype", _easeType);
        itweenHas.Add("oncomplete", _callBackName);//回调
        itweenHas.Add("oncompletetarget", this.gameObject);
    }

    int _randomProbability;
    int diZeng = 0;

    int _randomIndex;
    float _randomAngle;

    void StartRotate()
    {
        diZeng = 0;
        // The roll is an integer from 0 to 99 because the int overload of Random.Range excludes
        // its maximum.
        _randomProbability = UnityEngine.Random.Range(0, 100);

        // The slice whose threshold range holds the roll wins; with thresholds 30, 80 and 100, a
        // roll of 45 gives index 1. A roll matched by no range keeps the previous index.
        for (int i = 0; i < randomProbabilityList.Count; i++)
        {
            if (i == 0)
            {
                if (_randomProbability >= 0 && _randomProbability < randomProbabilityList[i])
                {
                    _randomIndex = i;
                }
            }
            else
            {
                if (_randomProbability >= randomProbabilityList[i - 1] && _randomProbability < randomProbabilityList[i])
                {
                    _randomIndex = i;
                }
            }
        }
        // A random angle inside the slice lands the pointer somewhere within the prize rather than
        // always on its centre.
        _randomAngle = UnityEngine.Random.Range(itemsAngleRange[_randomIndex][0], itemsAngleRange[_randomIndex][1]);

        // Adding the slice's clockwise angle counter-clockwise brings that slice to the top; the
        // extra 1800° adds five full turns over an 8-second ease-out.
        ConfigHas(_randomAngle + 1800, 8, iTween.EaseType.easeOutQuint, "RotateCallBack");
        iTween.RotateAdd(luckDrawBK, itweenHas);
        isRotating = true;
    }

    /// <summary>
    /// While the wheel is rotating this plays the spin sound, and once rotation stops it cancels
    /// its own repeating invoke.
    /// </summary>
    void InvokePlaySound()
    {
        if (isRotating)
        {
            MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/LuckDrawBgm", string.Empty);
        }
        else
        {
            CancelInvoke("InvokePlaySound");
        }
    }

    void RotateCallBack()
    {
        // Clearing the flag makes the next InvokePlaySound call stop the repeating sound.
        isRotating = false;

        items.transform.GetChild(_randomIndex).Find("zhongJiangBg").gameObject.SetActive(true);
        // The highlight stays on for one second before the reward is handed over.
        Invoke("GetReward", 1f);
    }

    void GetReward()
    {
        CancelInvoke("GetReward");
        items.transform.GetChild(_randomIndex).Find("zhongJiangBg").gameObject.SetActive(false);
        congratulationsPanel.SetActive(true);
        // Config keys are looked up as the slice index plus one, so slice 0 reads the entry keyed
        // 1; the icon is passed with a "UI/" prefix and the count as text.
        congratulationsPanel.GetComponent<CongratulationsPanelCtrl>().InitState("UI/" + Singleton<ReadXml>.GetInstance().m_luckDrawCofig[_randomIndex+1].icon, Singleton<ReadXml>.GetInstance().m_luckDrawCofig[_randomIndex + 1].number.ToString(), _randomIndex+1, 0);
        Btn_exitClick();
    }

    void OnDisable()
    {
        // Any close path leaves the wheel at zero rotation, so the added spin angle always starts
        // from the original layout.
        luckDrawBK.transform.eulerAngles = Vector3.zero;
    }
}
