/*
 * Builds the level grid in the shared BaseConfigs singleton and instantiates a prefab for each
 * cell. Awake resets the per-level flags and counters. In level mode it also sizes mapArray and
 * mapObjects to the level data plus a 9-cell border on every side, and tiles backgrounds over that
 * area. CreatMapArray_MapObjects_LevelModel then fills the grid and creates the objects. Only
 * afterwards does InitStateMapObjects walk the grid again to initialise each object's component,
 * add wall decorations, and finally place the camera on the player. Cell (i, j) sits at world x =
 * j and y = y_change_num - i, so row 0 is at the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapCtrl : MonoBehaviour {
	
	public Text tex_progress;	// 加载进度
	bool isSuccessLoad;			// 是否成功加载地图
	int allObjNum;	

	// ---------------------------- 地图相关 -------------------------------
	int level = 1;				// 当前应该显示的关卡
	/// <summary>
	/// aroundNum extra rows and columns are added to the level size, aroundHalf of them on each
	/// side, so the level data sits centred only while aroundHalf is half of aroundNum.
	/// </summary>
	int  aroundNum = 18;				// 上下左右各延伸 x 个
	int aroundHalf = 9;
	/// <summary>
	/// Offsets run from -2 to 2, so the decoration check covers a 5x5 block around a wall.
	/// </summary>
	int[] around6X6 = { -2, -1, 0, 1, 2 };	// 6 * 6 出人像用的

	/// <summary>
	/// Outside level mode nothing is allocated here, so the build uses whatever mapArray,
	/// mapObjects and y_change_num BaseConfigs already holds, with level left at 1.
	/// </summary>
	void Awake()
	{	
		// Empties iTween's static tween list so that entries from a previous scene are not kept.
		iTween.tweens.Clear();
		Singleton<BaseConfigs>.GetInstance().isSuccess = false;
		Singleton<BaseConfigs>.GetInstance().isPlayerDie = false;
		Singleton<BaseConfigs>.GetInstance().isPause = false;
		// 关卡一开始，摄像机应该为缩小状态
		Singleton<BaseConfigs>.GetInstance().isFangDaJing = false;
		Singleton<BaseConfigs>.GetInstance().currentStarNum = 0;
		Singleton<BaseConfigs>.GetInstance().currentPointNum = 0;
		Singleton<BaseConfigs>.GetInstance().levelAllPointNum = 0;
		// 保证进入游戏时的护盾都是不启动状态 
		Singleton<BaseConfigs>.GetInstance().isHuDun = false;

		if (Singleton<BaseConfigs>.GetInstance().isLevelModel)
		{	
			level = Singleton<BaseConfigs>.GetInstance().currentLevel;	// 获取关卡信息
			/*
			 * 关卡模式
			 * 
			 * 地图生成等同无尽模式那里的生成，注释略过
			 */
			Singleton<BaseConfigs>.GetInstance().mapArray = new int[Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList.Length + aroundNum][];
			// Both arrays get one row per level row plus aroundNum; their inner arrays are created
			// later in CreatMapArray_MapObjects_LevelModel.
			Singleton<BaseConfigs>.GetInstance().mapObjects = new GameObject[Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList.Length + aroundNum][];

			Singleton<BaseConfigs>.GetInstance().obs_genSuis = new List<GameObject>();

			Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens = new List<GameObject>();

			// y_change_num equals the padded row count and serves as the y origin in CreatItem.
			Singleton<BaseConfigs>.GetInstance().y_change_num = Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList.Length + aroundNum;

			// The division is integer division, done before the float conversion. For example, 30
			// level rows give 48 / 19 = 2, so the loop places 3 rows of backgrounds, and 20 level
			// columns give 38 / 10 = 3, so it places 4 columns.
			float curHighNum = (Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList.Length + aroundNum) / 19;
			float curWideNum = (Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList[0].Length + aroundNum) / 10;

			for (int i = 0; i < curHighNum + 1; i++)
			{
				for (int j = 0; j < curWideNum + 1; j++)
				{
					// Each background is 10.8 by 19.2 units and centred at odd multiples of its
					// half size, so the tiles cover the area from the origin: centres at x = 5.4,
					// 16.2, 27 and y = 9.6, 28.8, and so on.
					CreatBg(new Vector3((j + j + 1) * 5.4f, (i + i + 1) * 9.6f, 0));
				}
			}
		}
		
		// 根据地图静态数组创建地图预制件, 包括人物和加成道具
		CreatMapArray_MapObjects_LevelModel();
	}

	/// <summary>
	/// InitEnergyState is called in Start, after this object's Awake has built the level.
	/// </summary>
	private void Start()
	{
		MonoSingleton<TimeManage>.GetInstance().InitEnergyState();
	}

	//根据地图数据集创建地图
	private void CreatMapArray_MapObjects_LevelModel()
	{
		// Rows and columns are walked from last to first. Every inner array takes the width of the
		// level's first row, so each level row must be at least that long for the copy below.
		for (int i = Singleton<BaseConfigs>.GetInstance().mapArray.Length - 1; i > -1; i--)
		{
			Singleton<BaseConfigs>.GetInstance().mapArray[i] = new int[Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList[0].Length + aroundNum];

			Singleton<BaseConfigs>.GetInstance().mapObjects[i] = new GameObject[Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList[0].Length + aroundNum];

			for (int j = Singleton<BaseConfigs>.GetInstance().mapArray[i].Length - 1; j > -1; j--)
			{
				// Only the centre block copies level data. With 8 level rows, mapArray has 26 rows
				// and rows 9 to 16 take itemList rows 0 to 7; every border cell becomes 0.
				if (i >= aroundHalf && i < Singleton<BaseConfigs>.GetInstance().mapArray.Length - aroundHalf && j >= aroundHalf && j < Singleton<BaseConfigs>.GetInstance().mapArray[i].Length - aroundHalf)
				{	// 这里是关键！！！
					Singleton<BaseConfigs>.GetInstance().mapArray[i][j] = Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[level].itemList[i - aroundHalf][j - aroundHalf];
				}
				else
				{
					Singleton<BaseConfigs>.GetInstance().mapArray[i][j] = 0;
				}

				switch (Singleton<BaseConfigs>.GetInstance().mapArray[i][j])
				{
					case BaseConfigs.MAPTYPE_PLAYER:
						// 创建玩家
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "Player/1111");
						break;
                    // Empty cells keep a null object.
                    case BaseConfigs.MAPTYPE_NONE:
                        Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = null;
                        break;
					// Value 0, which covers the whole border, creates a wall and is rewritten to
					// MAPTYPE_WALL so that the second pass initialises it as a wall.
					case 0:	// 0 默认改成 5001
						// 创建墙壁
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5001");
						Singleton<BaseConfigs>.GetInstance().mapArray[i][j] = BaseConfigs.MAPTYPE_WALL;
						break;
					case BaseConfigs.MAPTYPE_DIANWANG_L:
					case BaseConfigs.MAPTYPE_DIANWANG_R:
					case BaseConfigs.MAPTYPE_DIANWANG_U:
					case BaseConfigs.MAPTYPE_DIANWANG_D:
						// 创建墙壁
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5002");
						break;
					case BaseConfigs.MAPTYPE_JIANCIWALL_LEFT:
					case BaseConfigs.MAPTYPE_JIANCIWALL_RIGHT:
					case BaseConfigs.MAPTYPE_JIANCIWALL_UP:
					case BaseConfigs.MAPTYPE_JIANCIWALL_DOWN:
					case BaseConfigs.MAPTYPE_JIANCIKUAI:
						// 创建剪刀墙
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5003");
						break;
					case BaseConfigs.MAPTYPE_GUAIWU_LR:
					case BaseConfigs.MAPTYPE_GUAIWU_UD:
                        // 创建怪物
                        Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5013");
						break;
					case BaseConfigs.MAPTYPE_YIDONGWALL_LR:
					case BaseConfigs.MAPTYPE_YIDONGWALL_UD:
							// 创建移动墙
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5023");
						break;
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_01:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_02:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_03:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_04:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_05:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_06:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_07:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_08:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_09:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_10:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_11:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_12:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_13:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_14:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_15:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_16:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_17:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_18:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_19:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_20:
						// 创建传送门
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5301");
						break;
					case BaseConfigs.MAPTYPE_ENDPOINT:
						// Two objects are created for the end cell, but only the first is stored
						// in mapObjects.
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/99999");
						CreatItem(i, j, "SceneObj/99999_goal");
						break;
					// Any other value loads the prefab named by the number itself, so each such
					// map value needs a matching prefab under Prefab/SceneObj.
					default:
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/" + Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						break;
				}
			}
		}

		// Initialisation runs only after every cell has its object, because the wall check reads
		// the components of neighbouring cells.
		InitStateMapObjects();
	}
	// 按顺序初始化地图采用组件
	private void InitStateMapObjects()
	{
		for (int i = 0; i < Singleton<BaseConfigs>.GetInstance().mapArray.Length; i++)
		{
			for (int j = 0; j < Singleton<BaseConfigs>.GetInstance().mapArray[i].Length; j++)
			{
				switch (Singleton<BaseConfigs>.GetInstance().mapArray[i][j])
				{
					case BaseConfigs.MAPTYPE_PLAYER:
						// 创建玩家
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<PlayerCtrl>().InitState(i, j, BaseConfigs.MAPTYPE_PLAYER);
						break;
					case BaseConfigs.MAPTYPE_POINT:
						// 创建点
						// 将该位置替换为 5000 即可 
						Singleton<BaseConfigs>.GetInstance().mapArray[i][j] = BaseConfigs.MAPTYPE_NONE;
						Singleton<BaseConfigs>.GetInstance().levelAllPointNum ++;
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Prop_jinBiStarAnimation>().InitState(CreatItem(i, j, "SceneObj/4001_yz"));
                        Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<PropHaveMagnet>().InitState();
						break;
					case BaseConfigs.MAPTYPE_STAR:
						// 外部磁铁获取的普通点
						Singleton<BaseConfigs>.GetInstance().mapArray[i][j] = BaseConfigs.MAPTYPE_NONE;
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Prop_jinBiStarAnimation>().InitState(CreatItem(i, j, "SceneObj/4001_yz"));
                        Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<PropHaveMagnet>().InitState();
						break;
					// MAPTYPE_JINBI cells get only the magnet setup, with no 4001_yz object.
					case BaseConfigs.MAPTYPE_JINBI:
						// 外部磁铁获取的特殊点
						Singleton<BaseConfigs>.GetInstance().mapArray[i][j] = BaseConfigs.MAPTYPE_NONE;
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<PropHaveMagnet>().InitState();
						break;
					case BaseConfigs.MAPTYPE_WALL:
					case BaseConfigs.MAPTYPE_DIANWANG_L:
					case BaseConfigs.MAPTYPE_DIANWANG_R:
					case BaseConfigs.MAPTYPE_DIANWANG_U:
					case BaseConfigs.MAPTYPE_DIANWANG_D:
						// Random.Range(0, 20) on ints returns 0 to 19, so about 1 in 20 walls
						// whose isCanCreatM is still set tries for a decoration.
						if (Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_wall>().isCanCreatM && UnityEngine.Random.Range(0, 20) == 1)
						{
							// 悬挂式毛毛虫
							bool isCanCreatM = true;	// 是否满足创建毛毛虫周围条件
							// 判断6 X 6 的区域里是否全是墙
							for (int ii = 0; ii < around6X6.Length; ii++)
							{
								for (int jj = 0; jj < around6X6.Length; jj++)
								{
									// Cells outside the grid are skipped and do not block the
									// decoration.
									if((i + around6X6[ii] >= 0) && (i + around6X6[ii] < Singleton<BaseConfigs>.GetInstance().mapArray.Length) && (j + around6X6[jj] >= 0) && (j + around6X6[jj] < Singleton<BaseConfigs>.GetInstance().mapArray[i].Length))
									{
										switch (Singleton<BaseConfigs>.GetInstance().mapArray[i + around6X6[ii]][j + around6X6[jj]])
										{
											case BaseConfigs.MAPTYPE_DIANWANG_L:
											case BaseConfigs.MAPTYPE_DIANWANG_R:
											case BaseConfigs.MAPTYPE_DIANWANG_U:
											case BaseConfigs.MAPTYPE_DIANWANG_D:
											case BaseConfigs.MAPTYPE_WALL:
												if (Singleton<BaseConfigs>.GetInstance().mapObjects[i + around6X6[ii]][j + around6X6[jj]].GetComponent<Obs_wall>().isCanCreatM)
												{
													isCanCreatM = true;
												}
												else
												{
													// Setting ii and jj to the array length ends both
													// loops at once. Any non-wall cell, or a wall with
													// isCanCreatM already cleared, rejects this wall.
													isCanCreatM = false;
													ii = around6X6.Length;
													jj = around6X6.Length;
												}
												break;
											default:
												isCanCreatM = false;
												ii = around6X6.Length;
												jj = around6X6.Length;
												break;
										}
									}
								}
							}

							if (isCanCreatM)
							{
								// Every wall in the 5x5 block, the centre included, has
								// isCanCreatM cleared, so walls later in the scan cannot be
								// decorated within two cells of this one.
								for (int ii = 0; ii < around6X6.Length; ii++)
								{
									for (int jj = 0; jj < around6X6.Length; jj++)
									{
										if ((i + around6X6[ii] >= 0) && (i + around6X6[ii] < Singleton<BaseConfigs>.GetInstance().mapArray.Length) && (j + around6X6[jj] >= 0) && (j + around6X6[jj] < Singleton<BaseConfigs>.GetInstance().mapArray[i].Length))
										{
											switch (Singleton<BaseConfigs>.GetInstance().mapArray[i + around6X6[ii]][j + around6X6[jj]])
											{
												case BaseConfigs.MAPTYPE_DIANWANG_L:
												case BaseConfigs.MAPTYPE_DIANWANG_R:
												case BaseConfigs.MAPTYPE_DIANWANG_U:
												case BaseConfigs.MAPTYPE_DIANWANG_D:
												case BaseConfigs.MAPTYPE_WALL:
													Singleton<BaseConfigs>.GetInstance().mapObjects[i + around6X6[ii]][j + around6X6[jj]].GetComponent<Obs_wall>().isCanCreatM = false;
													break;
											}
										}
									}
								}

								// 直接创建
								Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").gameObject.SetActive(true);
								// Random.Range(1, 4) gives 1, 2 or 3 to pick the sprite. The
								// ZhuangShi child is then drawn at sortingOrder 50 and flipped on
								// x with a half chance.
								Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_M_0" + Random.Range(1, 4), typeof(Sprite)) as Sprite;
								Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sortingOrder = 50;
								if (Random.Range(0, 2) == 1)
								{
									Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().flipX = true;
								}
							}
						}

						// 墙
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_wall>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						break;
					case BaseConfigs.MAPTYPE_JIANCIWALL_LEFT:
					case BaseConfigs.MAPTYPE_JIANCIWALL_RIGHT:
					case BaseConfigs.MAPTYPE_JIANCIWALL_UP:
					case BaseConfigs.MAPTYPE_JIANCIWALL_DOWN:
					case BaseConfigs.MAPTYPE_JIANCIKUAI:
						// 剪刀墙
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_JianCiQiang>().InitState(i, j, this.gameObject);
						break;
					case BaseConfigs.MAPTYPE_PENHUO_LEFT:
					case BaseConfigs.MAPTYPE_PENHUO_RIGHT:
					case BaseConfigs.MAPTYPE_PENHUO_UP:
					case BaseConfigs.MAPTYPE_PENHUO_DOWN:
						// 火炮墙
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_huoPao>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j], this.gameObject);
						break;
					case BaseConfigs.MAPTYPE_GUAIWU_LR:
					case BaseConfigs.MAPTYPE_GUAIWU_UD:
						// 怪物
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_guaiWu>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						break;
					case BaseConfigs.MAPTYPE_BIANDA:
						// 毒气箱子
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_bianDa>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						break;
					case BaseConfigs.MAPTYPE_GENSUI:
						// 跟随者
						Singleton<BaseConfigs>.GetInstance().obs_genSuis.Add(Singleton<BaseConfigs>.GetInstance().mapObjects[i][j]);
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_follow>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						break;
					case BaseConfigs.MAPTYPE_YIDONGWALL_LR:
					case BaseConfigs.MAPTYPE_YIDONGWALL_UD:
						// 移动墙
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_yiDongWall>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						break;
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_01:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_02:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_03:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_04:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_05:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_06:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_07:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_08:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_09:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_10:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_11:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_12:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_13:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_14:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_15:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_16:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_17:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_18:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_19:
					case BaseConfigs.MAPTYPE_CHUANSONGMEN_20:
						// 传送门
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].GetComponent<Obs_chuanSongMen>().InitState(i, j, Singleton<BaseConfigs>.GetInstance().mapArray[i][j]);
						// Each object here is renamed to its numeric map value and gathered into
						// obs_chuanSongMens.
						Singleton<BaseConfigs>.GetInstance().mapObjects[i][j].name = Singleton<BaseConfigs>.GetInstance().mapArray[i][j].ToString();
						Singleton<BaseConfigs>.GetInstance().obs_chuanSongMens.Add(Singleton<BaseConfigs>.GetInstance().mapObjects[i][j]);
						break;
				}
			}
		}

		// Runs only if the main camera has the component. InitState looks up an object tagged
		// Player, so a player object with that tag must exist by now.
		if (Camera.main.GetComponent<CameraOrthographicSize>())
		{
			Camera.main.GetComponent<CameraOrthographicSize>().InitState();
		}
	}
	/// <summary>
	/// Instantiate appends (Clone) to the prefab name, which the name checks match against. 4001
	/// objects go under the Points child and 4001_yz objects under YZ, lowered by 0.35; all others
	/// go under this object. With y_change_num 26, cell (9, 12) lands at (12, 17).
	/// </summary>
	private GameObject CreatItem(int _i, int _j, string _prefabPath)
	{
		GameObject item = (GameObject)Instantiate(Resources.Load("Prefab/" + _prefabPath));
		if (item.name == "4001(Clone)")
		{
            item.transform.SetParent(this.transform.Find("Points"), true);
			item.transform.position = new Vector3(_j, Singleton<BaseConfigs>.GetInstance().y_change_num - _i, 0);
		}
		else if (item.name == "4001_yz(Clone)")
		{
			item.transform.SetParent(this.transform.Find("YZ"), true);
			item.transform.position = new Vector3(_j, Singleton<BaseConfigs>.GetInstance().y_change_num - _i - 0.35f, 0);
		}
		else
		{
            item.transform.SetParent(this.transform, true);
			item.transform.position = new Vector3(_j, Singleton<BaseConfigs>.GetInstance().y_change_num - _i, 0);
		}

		return item;
	}

	/// <summary>
	/// Backgrounds go under this object at the given world position.
	/// </summary>
	private void CreatBg(Vector3 _pos)
	{
		GameObject item = (GameObject)Instantiate(Resources.Load("Prefab/SceneObj/bg"));
		item.transform.SetParent(this.transform, true);
		item.transform.position = _pos;
	}

}
