/*
 * Runs the loading screen. Awake loads the config tables, the ad object and the tip panel once,
 * guarded by BaseConfigs.isLoaded, and loads save data if it is not loaded yet. On Android, the
 * first time this scene is shown it sends SetSplash, and Start sends HideSplash. Update opens the
 * exit panel on Escape and, once SdksManager reports it is ready, sets up the ad and purchase
 * callbacks a single time. LateUpdate then reveals the map list, and shows the start button only
 * after ad setup has run. The start button loads MainScene.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//*****************************
/// <summary>
/// 载入界面控制器
/// </summary>
//*****************************
public class LoadUICtrl : MonoBehaviourBase
{
    #region 寄存器变量
    public GameObject mapList;
    public Button btn_start;
    private bool isCanChangeScene;
    private GameObject exitPanel;
    #endregion

    //是否是广告可以初始化
    private bool isCanInitAD = true;

    private void Awake()
    {
        // Start clears isFirstShowLoadScene, so both splash calls happen only on the first load of
        // this scene.
        if (Application.platform==RuntimePlatform.Android && Singleton<BaseConfigs>.GetInstance().isFirstShowLoadScene)
        {
            CSharpToJava("SetSplash");
        }

        isCanChangeScene = false;

        //BaseConfigs,读取配置表
        if (!Singleton<BaseConfigs>.GetInstance().isLoaded)
        {
            // The flag is set before loading, so a later load of this scene creates no second ad
            // object or tip panel.
            Singleton<BaseConfigs>.GetInstance().isLoaded = true;
            Singleton<ReadXml>.GetInstance().LoadAllXml();
            //创建广告对象
            Instantiate(Resources.Load("Prefab/AdObj"));
            Singleton<BaseConfigs>.GetInstance().someTipPanel = Instantiate(Resources.Load("Prefab/UI/SomeTipPanel"), transform) as GameObject;
        }

        //LoadSaveXML
        if (!Singleton<LoadSaveXML>.GetInstance().isLoaded)
        {
            Singleton<LoadSaveXML>.GetInstance().LoadAllXMLData();
        }

        exitPanel = transform.Find("ExitGamePanel").gameObject;
    }

    private void Start()
    {
        // False in Awake and true from Start, so LateUpdate reveals nothing before Start has run.
        if (!isCanChangeScene)
        {
            isCanChangeScene = true;
        }

        btn_start.onClick.AddListener(Btn_startClick);

        if (Application.platform == RuntimePlatform.Android && Singleton<BaseConfigs>.GetInstance().isFirstShowLoadScene)
        {
            CSharpToJava("HideSplash");
            Singleton<BaseConfigs>.GetInstance().isFirstShowLoadScene = false;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !exitPanel.activeInHierarchy)
        {
            exitPanel.SetActive(true);
        }

        // Polled every frame until the SDK is ready; clearing isCanInitAD afterwards makes this
        // run once per instance of the screen.
        if (isCanInitAD && SdksManager.isInit)
        {
            SdksManager.instance.InitAd(Singleton<BaseConfigs>.GetInstance().basePageCallBack, Singleton<BaseConfigs>.GetInstance().baseVideoCallBack, Singleton<BaseConfigs>.GetInstance().baseBannerCallBack);
            //内购回调初始化
            PurchaseManager.Instance.SetCallback(Singleton<BaseConfigs>.GetInstance().basePurchaseCallback);
            this.isCanInitAD = false;
        }
    }

    private void LateUpdate()
    {
        if (isCanChangeScene && Singleton<LoadSaveXML>.GetInstance().isLoaded)
        {
            //开启滑动面板
            if (!mapList.activeInHierarchy)
            {
                mapList.SetActive(true);
            }

            //开启START按钮
            if (!btn_start.gameObject.activeInHierarchy && !this.isCanInitAD)
            {
                btn_start.gameObject.SetActive(true);
            }
        }
    }

    private void Btn_startClick()
    {
        // Loading by name requires MainScene to be in the build's scene list.
        SceneManager.LoadScene("MainScene");
    }
}
