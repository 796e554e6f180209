/*
 * Shows a countdown panel. On enable, its background scales open vertically over 0.2 s.
 * ShowCountDown clears the text and starts a coroutine that counts down on frame time, invokes the
 * optional callback, then scales the background shut and names HideCallBack on this object as the
 * finishing callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class CountDownCtrl : UIManage
{
    private GameObject bg_countDown;
    private Text text_countDownNum;

    private void Awake()
    {
        bg_countDown = transform.Find("BG_countDown").gameObject;
        text_countDownNum = bg_countDown.transform.Find("Text_countDownNum").gameObject.GetComponent<Text>();
    }

    private void OnEnable()
    {
        UIScaleToAnimation(bg_countDown,new Vector3(1,0.01f,1),new Vector3(1,1,1),0.2f, string.Empty, null);
    }

    public void ShowCountDown(System.Action _callBack = null)
    {
        text_countDownNum.text = string.Empty;
        StartCoroutine(WaitCountDown(_callBack));
    }

    IEnumerator WaitCountDown(System.Action _callBack = null)
    {
        // The loop runs while t > 1, so (int)t shows 3, 2 and 1 for about a second each, and 0 is
        // never shown.
        float t = 4;
        while (t>1)
        {
            t-=Time.deltaTime;
            text_countDownNum.text = (int)t+string.Empty;
            yield return null;
        }
        if (_callBack != null)
        {
            _callBack();
        }
        UIScaleToAnimation(bg_countDown, new Vector3(1, 1, 1), new Vector3(1, 0.01f, 1), 0.2f,"HideCallBack", gameObject);
    }

    private void HideCallBack()
    {
        // Deactivating both the background and this object means the next enable replays the
        // opening animation.
        bg_countDown.SetActive(false);
        gameObject.SetActive(false);
    }
}
