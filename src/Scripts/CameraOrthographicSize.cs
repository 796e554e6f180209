/*
 * Sizes an orthographic camera from the screen's aspect ratio. While the shared isFangDaJing flag
 * is clear, the camera follows the player; while it is set, the user can drag the view inside map
 * bounds. Awake computes the base size, and MapCtrl's InitState call finds the player and snaps
 * the camera to it. StartFDJCamera and ReturnPlayCamera run half-second coroutines that double or
 * restore the size and flip the flag once they finish. Update passes input to Control only while
 * the flag is set, and LateUpdate follows the player only while it is clear, so dragging and
 * following depend on opposite values of the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 相机按键放大和缩小视角
public class CameraOrthographicSize : MonoBehaviour {

    //竖版设计分辨率
    const float devHeight = 19.2f;
    //横版设计分辨率
    const float devWidth = 10.8f;
    /*缩毕尺寸*/
    float orthographicSize;
    /*设计尺寸*/
    float m_orthographicSize;
    /*平滑移动参数*/
    float smooth = 4f;
    /*宽高比*/
    float aspectRatio;
    /*本物体*/
    Camera thisCamera;
    /*玩家物体*/
    GameObject player;
    /*目标位置*/
    Vector3 targetPos;

    /// <summary>
    /// Scales mouse-axis drags on the editor path only; touch drags do not use it.
    /// </summary>
    public float moveSpeed = 20;

    //放大倍数
    private float scaleOrthographicSize = 0.8f;
    //设计放大倍数
    private float m_scaleOrthographicSize = 0.8f;
    // x 摄像机左
    private float x_l_num = 6f;
    // x 摄像机右
    private float x_r_num;
    // y 摄像机上
    private float y_u_num;
    // y 摄像机下
    private float y_d_num;
    // 设备屏幕高度
    private float screenHeight;
    // 设置 pc 上下左右移动
    private bool isPc;
    // 每帧移动的坐标
    private float xPos;
    private float yPos;
    // 某一手指上一次touch点
    private Vector2 lastVec;
    // 某一手指这一次touch点
    private Vector2 currVec;
    // 是否更新 touch 点
    private bool isCanUpdateTouch = false;
    // 当前坐标
    private Vector3 curPos;

    /// <summary>
    /// Sets the orthographic size (half the visible height) so that the visible width equals
    /// devWidth. A 1080x1920 screen gives an aspect of 0.5625 and 10.8 / 1.125 = 9.6, and the 0.8
    /// factor then makes the starting size 7.68.
    /// </summary>
    void Awake()
    {
        // 获取摄像机的原始值
        orthographicSize = GetComponent<Camera>().orthographicSize;

        // 比如设计分辨率是 540:960
        aspectRatio = Screen.width * 1.0f / Screen.height;

        //计算已知比例，当前设备（宽）所表示的高。
        orthographicSize = devWidth / (2 * aspectRatio);

        // 保存设计尺寸
        m_orthographicSize = orthographicSize;

        thisCamera = GetComponent<Camera>();

        // m_orthographicSize keeps the unscaled size, and both coroutines multiply it by the
        // current factor, so it has to stay unchanged after Awake.
        orthographicSize = m_orthographicSize * scaleOrthographicSize;
        thisCamera.orthographicSize = orthographicSize;

        player = null;

        screenHeight = Screen.height;

        // Only the Windows editor takes the mouse path; every other platform reads touches, with
        // multi-touch off so that only one touch is reported.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            isPc = true;
        }
        else
        {
            Input.multiTouchEnabled = false;
            isPc = false;
        }
    }

    // 当地图创建后，初始化摄像机视角
    public void InitState()
    {
       // 找player
        player = GameObject.FindGameObjectWithTag("Player");

        // 初始化摄像机位置和大小
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -10);
        
    }

    /// <summary>
    /// Drag handling runs only while isFangDaJing is set, which WaitForStartFDJ does after its
    /// animation ends.
    /// </summary>
    private void Update()
    {
        if (Singleton<BaseConfigs>.GetInstance().isFangDaJing)
        {
            Control();
        }
    }

    /// <summary>
    /// xPos and yPos are reset every frame, so the camera moves only on frames with a held mouse
    /// button or a moving touch. The camera moves opposite to the input so the scene appears to
    /// follow the pointer, and its position is then clamped.
    /// </summary>
    private void Control()
    {
        xPos = 0;
        yPos = 0;
        if (isPc)
        {
            // 使用鼠标左键拖动视角
            if (Input.GetMouseButton(0))
            {
                xPos = (Input.GetAxis("Mouse X")) * moveSpeed * Time.deltaTime;
                yPos = (Input.GetAxis("Mouse Y")) * moveSpeed * Time.deltaTime;
            }
        }
        else
        {
            // 尝试移动调整摄像机位置
            if (Input.touchCount <= 0)
            {
                // 没有touch
                return;
            }

            if (Input.touchCount == 1)
            {
                // 当touch第一次检测到一个手指
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    // lastVec keeps this Began delta for the whole drag, so each Moved frame moves
                    // by the current delta minus it, scaled by deltaTime rather than by moveSpeed.
                    lastVec = Input.GetTouch(0).deltaPosition;
                    isCanUpdateTouch = true;
                }

                // 当手指移动时(移动以后，没有离开屏幕)，更新镜头移动速度
                if (isCanUpdateTouch && Input.touches[0].phase == TouchPhase.Moved)
                {
                    currVec = Input.GetTouch(0).deltaPosition;

                    // 获取移动每帧移动的坐标参数 xPos 和 yPos
                    xPos = (currVec.x - lastVec.x) * Time.deltaTime;
                    yPos = (currVec.y - lastVec.y) * Time.deltaTime;
                }

                // 当手指离开屏幕时，停止更新镜头移动
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    isCanUpdateTouch = false;
                }
            }
        }

        // 移动摄像机
        transform.Translate(-xPos, -yPos, 0, Space.World);
        // Clamping relies on ResetAround having set the bounds, which the zoom-in coroutine does
        // before it turns the flag on.
        ResetCameraFdjPos();
    }

    // 重置摄像机放大状态下父位置范围
    public void ResetCameraFdjPos()
    {
        if (transform.position.x <= x_l_num)
        {
            transform.position = new Vector3(x_l_num, transform.position.y, -10);
        }
        if (transform.position.x >= x_r_num)
        {
            transform.position = new Vector3(x_r_num, transform.position.y, -10);
        }

        if (transform.position.y >= y_u_num)
        {
            transform.position = new Vector3(transform.position.x, y_u_num, -10);
        }
        if (transform.position.y <= y_d_num)
        {
            transform.position = new Vector3(transform.position.x, y_d_num, -10);
        }
    }

    // 重置 四个方向的参数
    private void ResetAround()
    {
        // Bounds are in map cells, since MapCtrl places cell (i, j) at x = j. With factor 1.6,
        // x_l_num = 10.8 * 1.6 * 0.5 = 8.64, and a 40-column map gives x_r_num = 40 - 9.64 =
        // 30.36. On a 1920-pixel-high screen, y_d_num = 1920 * 0.5 * 1.6 * 0.01 + 1 = 16.36, and
        // y_u_num is the row count minus that same amount.
        x_l_num = devWidth * scaleOrthographicSize * 0.5f;
        x_r_num = Singleton<BaseConfigs>.GetInstance().mapArray[0].Length - (devWidth * scaleOrthographicSize * 0.5f + 1);

        y_u_num = Singleton<BaseConfigs>.GetInstance().mapArray.Length - (screenHeight * 0.5f * scaleOrthographicSize * 0.01f + 1);
        y_d_num = screenHeight * 0.5f * scaleOrthographicSize * 0.01f + 1;         // 写死的 0.01f ，测试中发现在手机上有效，可以有更好的方法调整
    }

    // 放大摄像机
    public void StartFDJCamera(System.Action _callBack = null)
    {
        StartCoroutine(WaitForStartFDJ(_callBack));
    }

    // 缩小摄像机
    public void ReturnPlayCamera(System.Action _callBack = null)
    {
        StartCoroutine(WaitForCameraReturnPlayer(_callBack));
    }

    /// <summary>
    /// t grows by deltaTime / 0.5, so the zoom takes about half a second. Mathf.Lerp clamps t, so
    /// the last step lands on twice the base factor: 0.8 to 1.6, or size 7.68 to 15.36 in the
    /// 1080x1920 example. Bounds and clamping are refreshed on each step because the visible area
    /// changes.
    /// </summary>
    IEnumerator WaitForStartFDJ(System.Action _callBack = null)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / 0.5f;
            scaleOrthographicSize = Mathf.Lerp(m_scaleOrthographicSize, m_scaleOrthographicSize * 2, t);
            thisCamera.orthographicSize = m_orthographicSize * scaleOrthographicSize;
            ResetAround();
            ResetCameraFdjPos();
            yield return null;
        }
        // The flag is set only here, so drag input begins after the animation; while the animation
        // runs, LateUpdate still pulls the camera toward the player.
        thisCamera.orthographicSize = m_scaleOrthographicSize * 2 * m_orthographicSize;
        ResetAround();
        Singleton<BaseConfigs>.GetInstance().isFangDaJing = true;
        // 如果有回调的话，执行回调
        if (_callBack != null)
        {
            _callBack();
        }
    }

    // 摄像机缩小状态
    IEnumerator WaitForCameraReturnPlayer(System.Action _callBack = null)
    {
        // curPos is captured once, so the position lerp runs from a fixed start to the player's
        // current position. The flag stays set during the animation, which keeps LateUpdate from
        // also moving the camera. player must be non-null, so InitState has to have run first.
        float t = 0;
        curPos = transform.position;
        while (t < 1)
        {
            t += Time.deltaTime / 0.5f;
            scaleOrthographicSize = Mathf.Lerp(m_scaleOrthographicSize * 2, m_scaleOrthographicSize, t);
            thisCamera.orthographicSize = m_orthographicSize * scaleOrthographicSize;
            transform.position = Vector3.Lerp(curPos, new Vector3(player.transform.position.x, player.transform.position.y, -10), t);
            yield return null;
        }
        thisCamera.orthographicSize = m_scaleOrthographicSize * m_orthographicSize;
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -10);
        // Clearing the flag hands the camera back to LateUpdate following.
        Singleton<BaseConfigs>.GetInstance().isFangDaJing = false;
        // 如果有回调的话，执行回调
        if (_callBack != null)
        {
            _callBack();
        }
    }

    /// <summary>
    /// Moves smooth * deltaTime of the remaining distance each frame, about 0.067 at 60 fps, so the
    /// camera eases toward the player and cannot overshoot, since Lerp clamps the fraction to 1.
    /// </summary>
    void LateUpdate()
    {
        //跳转状态
        if (player != null && !Singleton<BaseConfigs>.GetInstance().isFangDaJing)
        {
            targetPos = new Vector3(player.transform.position.x, player.transform.position.y, -10);

            transform.position = Vector3.Lerp(transform.position, targetPos, smooth * Time.deltaTime);
        }
    }
}
