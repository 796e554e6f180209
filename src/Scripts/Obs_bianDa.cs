/*
 * Cycles a box between a small and a big state on timers, and while big it claims the 3x3 cells
 * around it in the shared grid. InitState stores the cell and starts the cycle: after 3 seconds,
 * InvokeBig shows the inner sprite and calls Operation, which grows it over 0.3 seconds. iTween's
 * completion callback starts InvokeSmall 2 seconds later, and BackPtScale shrinks the sprite over
 * 0.3 seconds; that completion runs InvokeOperation again. While isPause is set, each timed step
 * is retried on its next interval.
 */
using System.Collections;
using UnityEngine;

public class Obs_bianDa : MonoBehaviour {

	int high;
	int wide;
	int mapType;
	[HideInInspector]
	public bool isAttack;



	// 物体
	GameObject item;		// 缩小状态的毒气
	GameObject item_02;		// 变大状态的毒气

	// 变大时方块附近变大的方块变化的高和宽
	int[] high_wideChangeIndexList = { -1, 0, 1 };

	// 大小绑定设置
	Hashtable scaleHas = new Hashtable();
	// 变大和变小的时间
	float scaleTime = 0.3f;
	// 每次停留的时间
	float stayTime = 2;
	// 间隔时间
	float invokeTime = 3.0f;
	// 变大的缩放值设置
	Vector3 bigScale = new Vector3(1, 1, 1);
	// 缩小的缩放值设置
	Vector3 ptScale = new Vector3(0.5f, 0.5f, 0.5f);


	bool isBig;
	void Awake()
	{
		item = transform.Find("5019_01").gameObject;
		item_02 = transform.Find("5019_02").gameObject;

		item.transform.localScale = ptScale;
	}

	public void InitState(int _high, int _wide, int _mapType)
	{
		high = _high;
		wide = _wide;
		mapType = _mapType;

		// 初始化创建方块
		InvokeOperation();
	}

	/// <summary>
	/// While big, the inner sprite spins 200 degrees per second about the negative z axis, and
	/// item_02 copies its rotation.
	/// </summary>
	void LateUpdate()
	{
		if (isBig)
		{
			item.transform.Rotate(Vector3.back * 200 * Time.deltaTime);
			item_02.transform.rotation = item.transform.rotation;
		}
	}

	// 调用方块控制函数
	void InvokeOperation()
	{
		item_02.GetComponent<Animator>().enabled = true;

		item.SetActive(false);
		isBig = false;

		item.transform.eulerAngles = Vector3.zero;
		item_02.transform.rotation = item.transform.rotation;

		InvokeRepeating("InvokeBig", invokeTime, invokeTime);
	}

	// 调用变大方法
	void InvokeBig()
	{
		if (!Singleton<BaseConfigs>.GetInstance().isPause)
		{
			// 变大状态
			item.SetActive(true);
			isBig = true;
			item_02.GetComponent<Animator>().enabled = false;

			CancelInvoke();
			Operation();
		}
	}

	// 方块控制
	void Operation()
	{
		CancelInvoke();
		ScaleConfigs(scaleTime, bigScale, "InvokeBackPtScale");
		iTween.ScaleTo(item, scaleHas);
		isAttack = true;

		for (int i = 0; i < high_wideChangeIndexList.Length; i++)
		{
			for (int j = 0; j < high_wideChangeIndexList.Length; j++)
			{
				// Indices high ± 1 and wide ± 1 are not range-checked, so the box must sit at
				// least one cell inside the grid, as MapCtrl's wall border provides. Empty cells
				// and the player's cell take mapType and point to this object, and the player's
				// cell also calls DetectionDie.
				switch (Singleton<BaseConfigs>.GetInstance().mapArray[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]])
				{
					case BaseConfigs.MAPTYPE_NONE:
						Singleton<BaseConfigs>.GetInstance().mapArray[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] = mapType;
						Singleton<BaseConfigs>.GetInstance().mapObjects[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] = this.gameObject;
						break;
					case BaseConfigs.MAPTYPE_PLAYER:
						Singleton<BaseConfigs>.GetInstance().mapArray[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] = mapType;
						Singleton<BaseConfigs>.GetInstance().mapObjects[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] = this.gameObject;
						// 触发死亡
						Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().DetectionDie();
						break;
				}
			}
		}
	}

	// 调用方块恢复方法
	void InvokeBackPtScale()
	{
		InvokeRepeating("InvokeSmall", stayTime, stayTime);
	}
	// 调用缩小
	void InvokeSmall()
	{
		if (!Singleton<BaseConfigs>.GetInstance().isPause)
		{
			CancelInvoke();
			BackPtScale();
		}
	}

	// 方块恢复方法
	void BackPtScale()
	{
		CancelInvoke();
		ScaleConfigs(scaleTime, ptScale, "InvokeOperation");
		iTween.ScaleTo(item, scaleHas);
		isAttack = false;

		for (int i = 0; i < high_wideChangeIndexList.Length; i++)
		{
			for (int j = 0; j < high_wideChangeIndexList.Length; j++)
			{
				// Only cells marked MAPTYPE_BIANDA are released, so this depends on mapType
				// holding that value, as MapCtrl passes it. The centre cell and cells owned by
				// another box are left alone; the rest go back to MAPTYPE_NONE with a null object.
				if (Singleton<BaseConfigs>.GetInstance().mapArray[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] == BaseConfigs.MAPTYPE_BIANDA)
				{
					// 首先判断该游戏物体是否为本游戏物体
					if (((i == 1) && (j == 1)) || Singleton<BaseConfigs>.GetInstance().mapObjects[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] != gameObject)
					{
					}
					else
					{
						Singleton<BaseConfigs>.GetInstance().mapArray[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] = BaseConfigs.MAPTYPE_NONE;
						Singleton<BaseConfigs>.GetInstance().mapObjects[high + high_wideChangeIndexList[i]][wide + high_wideChangeIndexList[j]] = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// One Hashtable is reused, so it is cleared first. When the scale ends, iTween calls the named
	/// method on this gameObject, which drives the cycle.
	/// </summary>
	void ScaleConfigs(float _time, Vector3 _scaleVec, string _callBackName)
	{
		scaleHas.Clear();
		scaleHas.Add("time", _time);
		scaleHas.Add("scale", _scaleVec);
		scaleHas.Add("easetype", iTween.EaseType.easeOutExpo);
		scaleHas.Add("oncomplete", _callBackName);
		scaleHas.Add("oncompletetarget", gameObject);
	}
}
