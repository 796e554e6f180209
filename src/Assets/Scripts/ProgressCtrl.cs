/*
 * Loads the scene named in BaseConfigs.SCENE_PANELNAME_TO, one frame after this scene starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//*****************************
/// <summary>
/// 过渡场景控制器,载入要去的场景
/// </summary>
//*****************************
public class ProgressCtrl : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadToScene());
    }

    IEnumerator LoadToScene()
    {
        // Lets this scene finish its first frame before LoadScene replaces it.
        yield return null;
        SceneManager.LoadScene(Singleton<BaseConfigs>.GetInstance().SCENE_PANELNAME_TO);
    }
}
