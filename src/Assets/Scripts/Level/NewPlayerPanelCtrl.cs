/*
 * Intro panel closed by a tap. BG scales in on enable, naming StartCallBack, which unlocks clicks.
 * A later mouse press scales BG out and names ExitCallBack, which hides the panel.
 */
using UnityEngine;
public class NewPlayerPanelCtrl : UIManage {
    #region other
    private bool isCanClick = false;
    #endregion
    void OnEnable() {
        UIScaleToAnimation(transform.Find("BG").gameObject, new Vector3(0.01f, 0.01f, 0.01f), Vector3.one, 0.3f, "StartCallBack", this.gameObject);
    }
    void Update() {
        //退出
        if (Input.GetMouseButtonDown(0) && isCanClick) {
            // Cleared first so that extra presses during the shrink start no second animation.
            isCanClick = false;
            UIScaleToAnimation(transform.Find("BG").gameObject, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "ExitCallBack", this.gameObject);
        }
    }

    #region  其他
    private void StartCallBack() {
        isCanClick = true;
    }

    private void ExitCallBack() {
        this.gameObject.SetActive(false);
    }
    #endregion
}
