/*
 * Pause menu for a level. Enabling it pauses iTween, sets BaseConfigs.isPause, shows the level
 * number, pops BG in and loads both toggles from the saved player settings. Each toggle change
 * writes 1 or 0 back and saves the XML straight away. Exit resumes immediately. Return-to-game
 * hands off to the CountDownPanel and resumes only in its callback. Return-to-main closes the
 * banner and loads MainScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;

public class PausePanelCtrl : UIManage {
    private GameObject bg;
    private Text t_title;
    private Toggle tog_screenVibrates;//震动
    private Toggle tog_soundEffect;//音效
    private Button btn_exit;
    private Button btn_returnGame;
    private Button btn_returnMain;

    private static Action js;

    private void Awake() {
        bg = transform.Find("BG").gameObject;
        tog_screenVibrates = bg.transform.Find("Tog_screenVibrates").GetComponent<Toggle>();
        tog_screenVibrates.onValueChanged.AddListener((bool _isOn) => {
            Tog_screenVibratesChange(tog_screenVibrates, _isOn);
        });
        tog_soundEffect = bg.transform.Find("Tog_soundEffect").GetComponent<Toggle>();
        tog_soundEffect.onValueChanged.AddListener((bool _isOn) => {
            Tog_soundEffectChange(tog_soundEffect, _isOn);
        });
        t_title = bg.transform.Find("Text_title").gameObject.GetComponent<Text>();
        btn_exit = bg.transform.Find("Btn_exit").gameObject.GetComponent<Button>();
        btn_returnGame = bg.transform.Find("Btn_returnGame").gameObject.GetComponent<Button>();
        btn_returnMain = bg.transform.Find("Btn_returnMain").gameObject.GetComponent<Button>();
        btn_exit.onClick.AddListener(Btn_exitClick);
        btn_returnGame.onClick.AddListener(Btn_returnGameClick);
        btn_returnMain.onClick.AddListener(Btn_returnMainClick);
    }

    void OnEnable() {
        // isPause is read elsewhere; for example, LoadPlayerCtrl freezes its frame animation while
        // it is set.
        iTween.Pause();
        BaseConfigs.GetInstance().isPause = true;
        t_title.text = "Pause\nLevel - " + BaseConfigs.GetInstance().currentLevel;

        UIScaleToAnimation(bg, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1.0f, 1.0f, 1.0f), 0.3f);

        // Only 1 and 0 are mapped, so any other stored value leaves the toggle as it was. Setting
        // isOn raises onValueChanged when the value changes, so this can re-save the same setting.
        if (LoadSaveXML.GetInstance().playerConfigsData.isPlaySound == 1) {
            tog_soundEffect.isOn = true;
        }
        else if (LoadSaveXML.GetInstance().playerConfigsData.isPlaySound == 0) {
            tog_soundEffect.isOn = false;
        }
        tog_screenVibrates.isOn = LoadSaveXML.GetInstance().playerConfigsData.isPlayVibrates == 1;
    }

    #region tog
    private void Tog_screenVibratesChange(Toggle _tog, bool _isOn) {
        if (_isOn) {
            LoadSaveXML.GetInstance().playerConfigsData.isPlayVibrates = 1;
        }
        else {
            LoadSaveXML.GetInstance().playerConfigsData.isPlayVibrates = 0;
        }
        // Saved on every flip rather than when the panel closes.
        LoadSaveXML.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
    }

    private void Tog_soundEffectChange(Toggle _tog, bool _isOn) {
        if (_isOn) {
            LoadSaveXML.GetInstance().playerConfigsData.isPlaySound = 1;
        }
        else {
            LoadSaveXML.GetInstance().playerConfigsData.isPlaySound = 0;
        }
        LoadSaveXML.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
        // InitSoundVoice is called only for the sound toggle, and only after the save.
        AudioManage.GetInstance().InitSoundVoice();
    }
    #endregion

    #region 退出
    private void Btn_exitClick() {
        AudioManage.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        this.gameObject.SetActive(false);

        // Resumes at once, unlike return-to-game, which waits for the countdown.
        iTween.Resume();
        BaseConfigs.GetInstance().isPause = false;
    }
    #endregion

    #region 返回游戏
    private void Btn_returnGameClick() {
        AudioManage.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        ReturnGameCallBack();
    }

    private void ReturnGameCallBack() {
        this.gameObject.SetActive(false);
        // The panel must sit under an object carrying GameUICtrl, which supplies the
        // CountDownPanel.
        transform.parent.GetComponent<GameUICtrl>().ShowPanel("CountDownPanel");
        // The game stays paused until ShowCountDown invokes this callback.
        transform.parent.GetComponent<GameUICtrl>().GetPanel("CountDownPanel").GetComponent<CountDownCtrl>().ShowCountDown(() => {
            iTween.Resume();
            BaseConfigs.GetInstance().isPause = false;
        });
    }
    #endregion

    #region 返回主界面
    private void Btn_returnMainClick() {
        AudioManage.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // Closes the SDK banner before switching to MainScene.
        SdksManager.instance.CloseBanner();
        SceneManager.LoadScene("MainScene");
    }
    #endregion
}
