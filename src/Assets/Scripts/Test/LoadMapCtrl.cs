/*
 * Builds the loading-screen map. It picks one of three layouts from ReadXml at random, fills
 * BaseConfigs.mapArray and mapObjects with a prefab per cell, initialises players and walls, then
 * centres the main camera. InitStateMapObjects runs only after every cell exists, because the wall
 * pass reads neighbouring cells' Obs_wall. Column j sits at world x = j and row i at y = row count
 * − i, so row 0 is the top. y_change_num holds that row count for other scripts. Random wall
 * decorations are spread so that no two lie within two rows and two columns of each other.
 */
using UnityEngine;
public class LoadMapCtrl : MonoBehaviour {
    //关卡
    private int level = 100002;
    //坐标
    public int[][] mapArray;
    public GameObject[][] mapObjects;
    private int p_eff_index = 0;

    /// <summary>
    /// Offsets −2..2 on each axis, so the decoration check covers a 5x5 window centred on the cell.
    /// </summary>
    private int[] around6X6 = { -2, -1, 0, 1, 2 };

    private void Awake() {
        AudioManage.GetInstance().PlaySound("Prefab/Sound/bgm");

        // Random.Range(int, int) excludes its max, so level is 100001, 100002 or 100003.
        level = int.Parse("10000" + Random.Range(1, 4));
        BaseConfigs.GetInstance().mapArray = new int[ReadXml.GetInstance().m_loadMap[level].itemList.Length][];
        BaseConfigs.GetInstance().mapObjects = new GameObject[ReadXml.GetInstance().m_loadMap[level].itemList.Length][];

        // Row count, used to flip rows into world y (y = count − row).
        BaseConfigs.GetInstance().y_change_num = ReadXml.GetInstance().m_loadMap[level].itemList.Length;

        CreatMapArray_MapObjects_LevelModel();
        // Centres the camera on the grid. For example, 10 columns × 16 rows gives x = 4.5 (middle
        // of x 0..9) and y = 8.5 (middle of y 1..16).
        Camera.main.transform.position = new Vector3(ReadXml.GetInstance().m_loadMap[level].itemList[0].Length * 0.5f - 0.5f, ReadXml.GetInstance().m_loadMap[level].itemList.Length * 0.5f + 0.5f, -10f);
    }

    /// <summary>
    /// 加载地图，从下到上，从右到左
    /// </summary>
    private void CreatMapArray_MapObjects_LevelModel() {
        // Walks rows bottom-up and columns right-to-left. Every row is sized from row 0, so all
        // rows of the layout are taken as equally wide.
        for (int i = BaseConfigs.GetInstance().mapArray.Length - 1; i > -1; i--) {
            BaseConfigs.GetInstance().mapArray[i] = new int[ReadXml.GetInstance().m_loadMap[level].itemList[0].Length];
            BaseConfigs.GetInstance().mapObjects[i] = new GameObject[ReadXml.GetInstance().m_loadMap[level].itemList[0].Length];
            for (int j = BaseConfigs.GetInstance().mapArray[i].Length - 1; j > -1; j--) {
                BaseConfigs.GetInstance().mapArray[i][j] = ReadXml.GetInstance().m_loadMap[level].itemList[i][j];
                switch (BaseConfigs.GetInstance().mapArray[i][j]) {
                    case BaseConfigs.MAPTYPE_PLAYER://玩家坐标
                        BaseConfigs.GetInstance().mapObjects[i][j] = CreatItem(i, j, "Player/LoadPlayer");
                        break;
                    case BaseConfigs.MAPTYPE_NONE:
                        BaseConfigs.GetInstance().mapObjects[i][j] = null;
                        break;
                    // Code 0 spawns the 5001 prefab and is stored as MAPTYPE_WALL, so the init
                    // pass and player movement treat it as a wall.
                    case 0://随机石头
                        BaseConfigs.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/5001");
                        BaseConfigs.GetInstance().mapArray[i][j] = BaseConfigs.MAPTYPE_WALL;
                        break;
                    default:
                        // Any other code doubles as the prefab name under Prefab/SceneObj/.
                        BaseConfigs.GetInstance().mapObjects[i][j] = CreatItem(i, j, "SceneObj/" + BaseConfigs.GetInstance().mapArray[i][j]);
                        break;
                }
            }
        }
        // Runs after every cell is built, because the wall pass reads neighbouring cells'
        // components.
        InitStateMapObjects();
    }

    /// <summary>
    /// 地图初始化
    /// </summary>
    private void InitStateMapObjects() {
        for (int i = 0; i < BaseConfigs.GetInstance().mapArray.Length; i++) {
            for (int j = 0; j < BaseConfigs.GetInstance().mapArray[i].Length; j++) {
                switch (BaseConfigs.GetInstance().mapArray[i][j]) {
                    case BaseConfigs.MAPTYPE_PLAYER://玩家坐标
                        // Players are numbered from 1 in scan order, top row first, so each one
                        // binds to its own EffectList1, EffectList2 and so on.
                        p_eff_index++;
                        BaseConfigs.GetInstance().mapObjects[i][j].GetComponent<LoadPlayerCtrl>().InitState(i, j, BaseConfigs.MAPTYPE_PLAYER, p_eff_index);
                        break;
                    case BaseConfigs.MAPTYPE_WALL:
                        if (BaseConfigs.GetInstance().mapObjects[i][j].GetComponent<Obs_wall>().isCanCreatM) {
                            // Range(0,20) yields 0..19, so each eligible wall has a 1-in-20 chance
                            // of a decoration.
                            if (Random.Range(0, 20) == 1) {//产生装饰

                                // Every in-bounds cell of the 5x5 window, this one included, must
                                // be a wall or DIANWANG cell whose Obs_wall still allows
                                // decorations. The first other cell ends both loops by pushing k
                                // and l to the array length. Out-of-map cells are skipped, so map
                                // edges do not block.
                                bool _isCanSpawn = true;
                                for (int k = 0; k < around6X6.Length; k++) {
                                    for (int l = 0; l < around6X6.Length; l++) {
                                        if ((i + around6X6[k]) >= 0 && (i + around6X6[k]) < BaseConfigs.GetInstance().mapArray.Length && (j + around6X6[l]) >= 0 && (j + around6X6[l]) < BaseConfigs.GetInstance().mapArray[i].Length) {
                                            switch (BaseConfigs.GetInstance().mapArray[i + around6X6[k]][j + around6X6[l]]) {
                                                case BaseConfigs.MAPTYPE_DIANWANG_L:
                                                case BaseConfigs.MAPTYPE_DIANWANG_R:
                                                case BaseConfigs.MAPTYPE_DIANWANG_U:
                                                case BaseConfigs.MAPTYPE_DIANWANG_D:
                                                case BaseConfigs.MAPTYPE_WALL:
                                                    if (BaseConfigs.GetInstance().mapObjects[i + around6X6[k]][j + around6X6[l]].GetComponent<Obs_wall>().isCanCreatM) {
                                                        _isCanSpawn = true;
                                                    } else {
                                                        _isCanSpawn = false;
                                                        k = around6X6.Length;
                                                        l = around6X6.Length;
                                                    }
                                                    break;
                                                default:
                                                    _isCanSpawn = false;
                                                    k = around6X6.Length;
                                                    l = around6X6.Length;
                                                    break;
                                            }
                                        }
                                    }
                                }
                                // Clears isCanCreatM on every wall-type cell in the window, this
                                // one included. Any later cell within two rows and two columns
                                // then fails the check above, so two decorations always differ by
                                // at least three on one axis.
                                if (_isCanSpawn) {
                                    for (int k = 0; k < around6X6.Length; k++) {
                                        for (int l = 0; l < around6X6.Length; l++) {
                                            if ((i + around6X6[k]) >= 0 && (i + around6X6[k]) < BaseConfigs.GetInstance().mapArray.Length && (j + around6X6[l]) >= 0 && (j + around6X6[l]) < BaseConfigs.GetInstance().mapArray[i].Length) {
                                                switch (BaseConfigs.GetInstance().mapArray[i + around6X6[k]][j + around6X6[l]]) {
                                                    case BaseConfigs.MAPTYPE_DIANWANG_L:
                                                    case BaseConfigs.MAPTYPE_DIANWANG_R:
                                                    case BaseConfigs.MAPTYPE_DIANWANG_U:
                                                    case BaseConfigs.MAPTYPE_DIANWANG_D:
                                                    case BaseConfigs.MAPTYPE_WALL:
                                                        BaseConfigs.GetInstance().mapObjects[i + around6X6[k]][j + around6X6[l]].GetComponent<Obs_wall>().isCanCreatM = false;
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    // Shows the prefab's ZhuangShi child with sprite 5001_M_01,
                                    // _02 or _03, draws it at sorting order 50 and mirrors it with
                                    // a 50% chance.
                                    BaseConfigs.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").gameObject.SetActive(true);
                                    BaseConfigs.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sprite = Resources.Load("Image/SceneObj/5001_M_0" + Random.Range(1, 4), typeof(Sprite)) as Sprite;
                                    BaseConfigs.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().sortingOrder = 50;
                                    if (Random.Range(0, 2) == 1) {
                                        BaseConfigs.GetInstance().mapObjects[i][j].transform.Find("ZhuangShi").GetComponent<SpriteRenderer>().flipX = true;
                                    }
                                }

                            }
                        }
                        // Every wall is initialised, decorated or not, after its decoration check.
                        BaseConfigs.GetInstance().mapObjects[i][j].GetComponent<Obs_wall>().InitState(i, j, BaseConfigs.GetInstance().mapArray[i][j]);
                        break;
                }
            }
        }
        //设置摄像相大小
        if (Camera.main.GetComponent<CameraOrthographicSize>()) {
            Camera.main.GetComponent<CameraOrthographicSize>().InitState();
        }
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="_prefabPath"></param>
    private GameObject CreatItem(int _i, int _j, string _prefabPath) {
        // Loads Prefab/<path> from Resources and parents it to this loader. It places column j at
        // x = j and row i at y = rows − i, so with 16 rows, row 0 lands at y 16 and row 15 at y 1.
        GameObject _tmepObject = (GameObject)Instantiate(Resources.Load("Prefab/" + _prefabPath));
        _tmepObject.transform.SetParent(this.transform, true);
        _tmepObject.transform.position = new Vector3(_j, BaseConfigs.GetInstance().y_change_num - _i, 0);
        return _tmepObject;
    }
}
