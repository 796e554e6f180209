/*
 * Fires a cannon from a fixed grid cell every 2.5 seconds after a one-second start delay, while
 * the game is unpaused and the player is alive. Each shot plays a sound and spawns a pooled bullet
 * at the cannon under the map parent. The bullet receives the cannon's cell, direction and type.
 * The shot also kicks the child "item_01" out and back and plays the particle system under
 * "FlashBomb". InitState picks the direction from the map type.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 火炮 5008   5009  5010  5011
/// </summary>
public class Obs_huoPao : MonoBehaviour {

    /// <summary>
    /// 火炮行数
    /// </summary>
    int high;
    /// <summary>
    /// 火炮列数
    /// </summary>
    int wide;
    /// <summary>
    /// 火炮类型
    /// </summary>
    int mapType;
    /// <summary>
    /// 子弹 射击后行数变化为
    /// </summary>
    int highChangeIndex;
    /// <summary>
    /// 子弹 射击后列数变化为
    /// </summary>
    int wideChangeIndex;
    /// <summary>
    /// 物体父级
    /// </summary>
    GameObject itemBullet;
    /// <summary>
    /// 物体父级（从屏幕奇点从做左上原则）
    /// </summary>
    GameObject mapObjectsGameObj;
    /// <summary>
    /// 发射动画第一段
    /// </summary>
    Vector3 firstChange;
    /// <summary>
    /// 发射动画第二段 弹簧反弹
    /// </summary>
    Vector3 nextChange;
    /// <summary>
    /// 发射动画反弹距离
    /// </summary>
    float moveLength;
    /// <summary>
    /// iTween 参数容器
    /// </summary>
    Hashtable moveHas = new Hashtable();

    /// <summary>
    /// 设置火炮初始行列属性、物体类型
    /// </summary>
    /// <param name="_high"></param>
    /// <param name="_wide"></param>
    /// <param name="_mapType"></param>
    public void InitState(int _high, int _wide, int _mapType, GameObject _mapObjectsGameObj)
    {
        high = _high;
        wide = _wide;
        mapType = _mapType;
        mapObjectsGameObj = _mapObjectsGameObj;
        moveLength = 0.15f;
        // Each type sets one offset to -1 or 1 and the other to 0. A type matching no case leaves
        // both offsets and both recoil amounts at zero.
        switch (mapType)
        {
            case BaseConfigs.MAPTYPE_PENHUO_LEFT:
                highChangeIndex = 0;
                wideChangeIndex = -1;
                // The two recoil amounts are equal and opposite, so the child ends where it
                // started. The right-firing type starts negative, and up and down reuse left's x
                // amounts.
                firstChange = new Vector3(moveLength, 0f, 0f);
                nextChange = new Vector3(-moveLength, 0f, 0f);
                break;
            case BaseConfigs.MAPTYPE_PENHUO_RIGHT:
                highChangeIndex = 0;
                wideChangeIndex = 1;
                firstChange = new Vector3(-moveLength, 0f, 0f);
                nextChange = new Vector3(moveLength, 0f, 0f);
                break;
            case BaseConfigs.MAPTYPE_PENHUO_UP:
                highChangeIndex = -1;
                wideChangeIndex = 0;
                firstChange = new Vector3(moveLength, 0f, 0f);
                nextChange = new Vector3(-moveLength, 0f, 0f);
                break;
            case BaseConfigs.MAPTYPE_PENHUO_DOWN:
                highChangeIndex = 1;
                wideChangeIndex = 0;
                firstChange = new Vector3(moveLength, 0f, 0f);
                nextChange= new Vector3(-moveLength, 0f, 0f);
                break;
        }

        InvokeRepeating("InvoekeOperation", 1f, 2.5f);
    }

    void InvoekeOperation()
    {
        // While paused or after the player dies, the schedule restarts with a fresh one-second
        // delay. Firing then resumes at least a second after both clear, and every 2.5 s after
        // that.
        if (Singleton<BaseConfigs>.GetInstance().isPause || Singleton<BaseConfigs>.GetInstance().isPlayerDie)
        {
            CancelInvoke();
            InvokeRepeating("InvoekeOperation", 1f, 2.5f);
            return;
        }
        Operation();
    }

    void Operation()
    { //发射子弹
        //音效
    	MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/HuoPao", "AudioSourceList");
        CreatItem();
        ShootAni();
        transform.Find("FlashBomb").GetComponentInChildren<ParticleSystem>().Play();
    }

    /// <summary>
    /// 火炮发射动画
    /// </summary>
    void ShootAni()
    {
        // The first leg takes 0.2 s with easeOutExpo, and its completion starts the 0.8 s return
        // leg on the same child.
        ShootAniConfig(0.2f, firstChange, "ShootAniCallBack");
        iTween.MoveBy(transform.Find("item_01").gameObject, moveHas);
    }
    void ShootAniCallBack()
    {
        ShootAniConfig(0.8f, nextChange);
        iTween.MoveBy(transform.Find("item_01").gameObject, moveHas);
    }
    void ShootAniConfig(float _time, Vector3 _amount, string _callBackName = "")
    {
        moveHas.Clear();
        moveHas.Add("time", _time);
        moveHas.Add("amount", _amount);
        moveHas.Add("easetype", iTween.EaseType.easeOutExpo);
        // oncomplete is only added when a name is given, so the return leg ends the chain.
        if (_callBackName != string.Empty)
        {
            moveHas.Add("oncomplete", _callBackName);
            moveHas.Add("oncompletetarget", this.gameObject);
        }
    }
    /// <summary>
    /// 克隆子弹
    /// </summary>
    void CreatItem()
    {
        //实例克隆
        itemBullet = MonoSingleton<Pool>.GetInstance().Creat(Resources.Load("Prefab/SceneObj/" + 5022.ToString()) as GameObject, transform.position, mapObjectsGameObj.transform);
        // The bullet starts on the cannon's own cell. Passing mapType lets the bullet recognise
        // that cell and leave it untouched.
        itemBullet.GetComponent<Obs_huoPaoBullet>().InitState(high, wide, highChangeIndex, wideChangeIndex, BaseConfigs.MAPTYPE_PENHUO_BULLET, mapType);
    }

    void OnDisable()
    {
        // This cancels the firing schedule. Only InitState schedules it again.
        CancelInvoke();
    }
    void OnDestroy()
    {
        CancelInvoke();
    }
}
