/*
 * Keeps two timers based on millisecond timestamps stored in the player config. A gift countdown
 * raises isCanOpenGift once its period has passed, and an energy timer adds one energy per period
 * up to the shop maximum. The Init methods rebuild state from the saved stamps, and
 * InitEnergyState also credits whole periods that passed while the game was closed. The Reset
 * methods save the current time as the new start and rerun Init. Update advances both timers every
 * frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 管理遊戲所有時間數據
/// </summary>
public class TimeManage : MonoSingleton<TimeManage>
{
    /// <summary>
    /// 广告量页数据
    /// </summary>
    //广告礼物
    [Header("广告礼物")]
    public int adsGiftSecond = 60 * 60 * 4;
    /// <summary>
    /// Full gift period in seconds; adsGiftSecond holds the seconds still remaining.
    /// </summary>
    private int m_adsGiftSecond = 60 * 60 * 4;
    public bool isCanOpenGift = false;

    /// <summary>
    /// Lets InvokeGiftTime raise isCanOpenGift only once per countdown, until InitGiftState re-arms
    /// it.
    /// </summary>
    private bool isCanUpdateGift = true;
    //体力
    [Header("体力")]
    public int adsEnergySecond = 60 * 10;

    private int m_adsEnergySecond = 60 * 10;
    /// <summary>
    /// Whole seconds since the saved energy timestamp, used to credit periods that passed offline.
    /// </summary>
    private int lastEnergyTime;
    /// <summary>
    /// Allows only one energy grant per period until ResetEnergyTime re-arms it through
    /// InitEnergyState.
    /// </summary>
    private bool isCanGetUpdateEnergy = true;
    public bool isCanUpdateEnergy = false;

    /// <summary>
    /// 广告礼物相关
    /// </summary>
    public void InitGiftState()
    {
        //检测广告次数
        UpdateAdsTimes();
        //计算剩余时间
        adsGiftSecond = m_adsGiftSecond - (int)((DalsaDexDateUtils.GetTimeStamp13() - Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimeStamp) * 0.001f);
        // Re-arming here means a countdown that has already expired is flagged again on the next
        // Update.
        isCanUpdateGift = true;
    }

    /// <summary>
    /// Because the stamp is now, the InitGiftState call resets adsGiftSecond to the full period.
    /// </summary>
    public void ResetGiftTime()
    {
        //存储播放完广告时的时间
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimeStamp = DalsaDexDateUtils.GetTimeStamp13();
        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
        isCanOpenGift = false;
        InitGiftState();
    }

    private void InvokeGiftTime()
    {
        // Stamps are in milliseconds, so 0.001 converts the difference to seconds. For example, a
        // stamp 3 hours old gives 14400 - 10800 = 3600 seconds left, and the value goes negative
        // after expiry.
        adsGiftSecond = m_adsGiftSecond - (int)((DalsaDexDateUtils.GetTimeStamp13() - Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimeStamp) * 0.001f);

        if (adsGiftSecond <= 0 && isCanUpdateGift)
        {
            isCanOpenGift = true;
            isCanUpdateGift = false;
        }
    }

    private void Update()
    {
        // The gift countdown runs only in the main scene, but energy recovers in every scene.
        if (Singleton<BaseConfigs>.GetInstance().isMainScene)
        {
            //调用广告倒计时方法
            InvokeGiftTime();
        }

        //调用体力恢复计时方法
        InvokeEnergyTime();
    }

    #region 体力相关

    public void InitEnergyState()
    {
        //检测广告次数
        UpdateAdsTimes();
        lastEnergyTime = (int)((DalsaDexDateUtils.GetTimeStamp13() - Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimeStamp) * 0.001f);
        //计算剩余时间
        adsEnergySecond = m_adsEnergySecond - (int)((DalsaDexDateUtils.GetTimeStamp13() - Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimeStamp) * 0.001f);
        isCanGetUpdateEnergy = true;

        // Offline credit and ticking happen only below the maximum; at or above it, ticking stops.
        if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number < Singleton<ReadXml>.GetInstance().m_powerUpsShop[BaseConfigs.PROP_ENERGY].max_number)
        {
            // This uses integer division. With a period of 600 s and 1900 s elapsed, 3 units are
            // due. Under 600 s, nothing is credited and the timer just runs.
            if (lastEnergyTime / m_adsEnergySecond >= 1)
            {
                if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number + lastEnergyTime / m_adsEnergySecond < Singleton<ReadXml>.GetInstance().m_powerUpsShop[BaseConfigs.PROP_ENERGY].max_number)
                {
                    Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number += lastEnergyTime / m_adsEnergySecond;
                    Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);

                    // The stamp moves forward by whole periods only (3 × 600 × 1000 = 1,800,000
                    // ms), so the leftover 100 s still counts toward the next unit.
                    Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimeStamp += lastEnergyTime / m_adsEnergySecond * m_adsEnergySecond * 1000L;
                    Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
                    isCanUpdateEnergy = true;
                }
                else
                {
                    // If the credit would reach or pass the cap, energy is clamped to the maximum
                    // and ticking stops.
                    Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number = Singleton<ReadXml>.GetInstance().m_powerUpsShop[BaseConfigs.PROP_ENERGY].max_number;
                    Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
                    isCanUpdateEnergy = false;
                }

                // The display refreshes only when the main UI object exists.
                if (Singleton<BaseConfigs>.GetInstance().mainUI_gameObject != null)
                {
                    Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangePowerDis();
                }
            }
            else
            {
                isCanUpdateEnergy = true;
            }
        }
        else
        {
            isCanUpdateEnergy = false;
        }
    }

    /// <summary>
    /// Running InitEnergyState right after stamping the current time credits nothing. It re-arms
    /// the grant flag and sets isCanUpdateEnergy by comparing energy with the cap.
    /// </summary>
    public void ResetEnergyTime()
    {
        //存储播放完广告时的时间
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimeStamp = DalsaDexDateUtils.GetTimeStamp13();
        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
        InitEnergyState();
    }

    private void InvokeEnergyTime()
    {
        if (isCanUpdateEnergy)
        {
            adsEnergySecond = m_adsEnergySecond - (int)((DalsaDexDateUtils.GetTimeStamp13() - Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimeStamp) * 0.001f);

            // isCanGetUpdateEnergy stops later frames from adding more energy before the timer
            // restarts.
            if (adsEnergySecond <= 0 && isCanGetUpdateEnergy)
            {
                isCanGetUpdateEnergy = false;

                Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number += 1;
                Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
                if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number >= Singleton<ReadXml>.GetInstance().m_powerUpsShop[BaseConfigs.PROP_ENERGY].max_number)
                {
                    isCanUpdateEnergy = false;
                }
                // This restarts the period from the current time. Its InitEnergyState call also
                // decides whether ticking continues.
                ResetEnergyTime();
                //更改体力数值
                if (Singleton<BaseConfigs>.GetInstance().mainUI_gameObject != null)
                {
                    Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangePowerDis();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 更新广告次数时间戳
    /// </summary>
    private void UpdateAdsTimes()
    {
        // A lastTimeStamp of zero counts as a first run: both ad timers start from now with a full
        // period, and the counters are filled.
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.lastTimeStamp == 0)
        {
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimeStamp = DalsaDexDateUtils.GetTimeStamp13();
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimeStamp = DalsaDexDateUtils.GetTimeStamp13();
            ResetAdsTimes();
        }
        else
        {
            // Counters are refilled whenever GetDiffDay between the last refill and now is
            // non-zero.
            if (DalsaDexDateUtils.GetDiffDay(Singleton<LoadSaveXML>.GetInstance().playerConfigsData.lastTimeStamp, DalsaDexDateUtils.GetTimeStamp13()) != 0)
            {
                ResetAdsTimes();
            }
        }
    }

    /// <summary>
    /// Records the refill time, restores each ad counter (3 for each kind, 5 for energy), and saves
    /// it.
    /// </summary>
    private void ResetAdsTimes()
    {
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.lastTimeStamp = DalsaDexDateUtils.GetTimeStamp13();
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsCoinsTimes = 3;
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimes = 3;
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.coinsGiftTimes = 3;
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes = 3;
        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimes = 5;
        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
    }

    void OnDestroy()
    {
    }

    void OnDisable()
    {
    }
}
