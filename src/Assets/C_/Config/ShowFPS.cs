/*
 * Measures the average frame rate and draws it on screen. Update counts frames and elapsed time,
 * and once more than fpsMeasuringDelta seconds have passed it stores frames divided by time and
 * starts a new window. OnGUI shows that value as a whole number at the bottom left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public Font m_fobj;

    float timePassed;
    int m_FrameCount = 0;
    float m_FPS = 0.0f;

    public float fpsMeasuringDelta = 2.0f;

    void Start()
    {
        timePassed = 0.0f;
    }

    void Update()
    {
        m_FrameCount = m_FrameCount + 1;
        timePassed = timePassed + Time.deltaTime;

        if (timePassed > fpsMeasuringDelta)
        {
            m_FPS = m_FrameCount / timePassed;

            timePassed = 0.0f;
            m_FrameCount = 0;
        }

    }


    void OnGUI()
    {
        //创建一个GUIStyle对象，用它来设置label  
        GUIStyle desStyle = new GUIStyle();

        //设置背景为空  
        desStyle.normal.background = null;

        //设置字体颜色  
        desStyle.normal.textColor = new UnityEngine.Color(0f, 1, 0f);

        //设置字体大小  
        desStyle.fontSize = 50;

        desStyle.font = m_fobj;

        // Red replaces the default green at 35 FPS or below, tested on the unrounded value, so
        // 35.4 shows as 35 in green.
        if (m_FPS <= 35)
        {
            desStyle.normal.textColor = new UnityEngine.Color(1f, 0f, 0f);
        }

        GUI.Label(new Rect(8, Screen.height - 55, 200, 200), "FPS: " + (int)m_FPS, desStyle);
    }

}
