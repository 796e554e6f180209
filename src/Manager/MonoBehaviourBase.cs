/*
 * Lets derived components call a parameterless method, named by the caller, on the current Android
 * activity through Unity's Java bridge.
 */
using UnityEngine;

/// <summary>
/// 脚本基类(安卓交互)
/// </summary>
public class MonoBehaviourBase : MonoBehaviour
{
    /// <summary>
    /// 调用安卓当前Activity的方法
    /// </summary>
    /// <param name="_methodName"></param>
    public void CSharpToJava(string _methodName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call(_methodName);
        }
    }
}
