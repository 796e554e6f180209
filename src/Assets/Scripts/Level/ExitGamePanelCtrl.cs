/*
 * Yes/no quit dialog. Each time it is enabled, its BG pops from 0.01 scale to full over 0.3 s. Yes
 * calls Application.Quit. No shrinks BG back over 0.3 s and passes NoCallBack by name, and that
 * callback hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ExitGamePanelCtrl : UIManage {
    private GameObject bg;
    private Button btn_yes;
    private Button btn_no;

    private void Awake() {
        bg = transform.Find("BG").gameObject;
        btn_yes = bg.transform.Find("Btn_yes").GetComponent<Button>();
        btn_no = bg.transform.Find("Btn_no").GetComponent<Button>();

        // Listeners are added once in Awake, so re-enabling the panel never stacks handlers.
        btn_yes.onClick.AddListener(Btn_yesClick);
        btn_no.onClick.AddListener(Btn_noClick);
    }

    void OnEnable() {
        UIScaleToAnimation(bg, new Vector3(0.01f, 0.01f, 0.01f), Vector3.one, 0.3f);
    }

    #region 退出1
    private void Btn_yesClick() {
        Application.Quit();
    }
    #endregion

    #region 退出2
    private void Btn_noClick() {
        UIScaleToAnimation(bg, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "NoCallBack", this.gameObject);
    }

    private void NoCallBack() {
        this.gameObject.SetActive(false);
    }
    #endregion
}
