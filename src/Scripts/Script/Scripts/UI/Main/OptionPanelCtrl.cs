/*
 * Settings popup with two toggles that mirror the saved isPlaySound and isPlayVibrates flags,
 * stored as 1 for on and 0 for off. OnEnable copies the saved flags into the toggles. Each toggle
 * change writes its flag back and saves the player config XML, and the sound toggle also calls
 * AudioManage to reapply sound settings.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 设置界面
/// </summary>

public class OptionPanelCtrl : UIManage
{
    private GameObject bg;

    private Toggle tog_screenVibrates;//震动
    private Toggle tog_soundEffect; //声音

    void Awake()
    {
        bg = transform.Find("BG").gameObject;

        tog_screenVibrates = bg.transform.Find("Tog_screenVibrates").GetComponent<Toggle>();
        tog_soundEffect = bg.transform.Find("Tog_soundEffect").GetComponent<Toggle>();

        tog_soundEffect.onValueChanged.AddListener((_isOn) => { Tog_soundEffectChange(tog_soundEffect, _isOn); });
        tog_screenVibrates.onValueChanged.AddListener((_isOn) => { Tog_screenVibratesChange(tog_screenVibrates, _isOn); });
    }

    void OnEnable()
    {
        // Setting isOn below fires onValueChanged only when it changes the toggle; that rewrites
        // the same value and saves again. A stored value other than 0 or 1 leaves the toggle as it
        // was.
        UIScaleToAnimation(bg, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1f, 1f, 1f), 0.3f, string.Empty);

        //声音
        if(Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlaySound==1)
          tog_soundEffect.isOn = true;
        else if(Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlaySound==0)
          tog_soundEffect.isOn = false;


        //震动
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates == 1)
            tog_screenVibrates.isOn = true;
        else if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates == 0)
            tog_screenVibrates.isOn = false;
    }


    /// <summary>
    /// 音效
    /// </summary>
    /// <param name="_tog"></param>
    /// <param name="_isOn"></param>
    void Tog_soundEffectChange(Toggle _tog,bool _isOn)
    {
        if (_isOn)
        {
          
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlaySound = 1;//播放音乐
        }
        else
        {
            
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlaySound = 0;//停止音乐
        }

        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);//保存数据
        // Only the sound handler calls InitSoundVoice, after the flag is updated and saved; the
        // vibrate handler just saves.
        MonoSingleton<AudioManage>.GetInstance().InitSoundVoice();
    }

    void Tog_screenVibratesChange(Toggle _tog, bool _isOn)
    {
        if (_isOn)
        {
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates = 1;//播放震动
        }
        else
        {
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlayVibrates = 0;//停止播放
        }

        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);//保存数据
    }




}
