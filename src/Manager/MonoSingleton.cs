/*
 * Gives one lazily created component of T, placed on a new GameObject named after the type.
 */
using UnityEngine;

/// <summary>
/// 脚本单例基类(每个场景第一次使用时创建)
/// </summary>
/// <typeparam name="T"></typeparam>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// 获取单例,没有或已随场景销毁时新建一个同名物体挂上脚本
    /// </summary>
    /// <returns></returns>
    public static T GetInstance()
    {
        // UnityEngine.Object's == counts a destroyed component as null, so after its scene unloads
        // the next call builds a fresh one.
        if (instance == null)
        {
            GameObject obj = new GameObject(typeof(T).Name);
            instance = obj.AddComponent<T>();
        }
        return instance;
    }
}
