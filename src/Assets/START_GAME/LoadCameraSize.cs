/*
 * Fits the attached orthographic camera on wake so the view is devWidth units wide on any screen,
 * with the height following the aspect ratio.
 */
using UnityEngine;

public class LoadCameraSize : MonoBehaviour {
    //开发时设计分辨率
    private const float devHeight = 19.2f;
    private const float devWidth = 10.8f;

    //当前设备尺寸大小
    private float orthographicSize;
    private float aspectRatio;

    //摄像机设置
    private Camera thisCamera;

    //初始化数据
    private void Awake() {
        orthographicSize = GetComponent<Camera>().orthographicSize;
        aspectRatio = Screen.width * 1f / Screen.height;//当前设备分辨率比值

        // Orthographic size is half the view height, so 1080x1920 gives 10.8/(2×0.5625) = 9.6.
        orthographicSize = devWidth / (2 * aspectRatio);
        //摄像机设置
        thisCamera = GetComponent<Camera>();
        thisCamera.orthographicSize = orthographicSize;
    }

}
