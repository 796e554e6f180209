/// <summary>
/// 广告状态
/// </summary>
public enum AdState
{
    failed,
    timeout,
    loaded,
    successed
}

/// <summary>
/// 内购状态
/// </summary>
public enum PurchaseState
{
    failed,
    successed,
    restored,
    cancel,
    unknown
}

/// <summary>
/// 广告旗帜位置
/// </summary>
public enum BannerPostion
{
    TOP,
    BOTTOM
}

/// <summary>
/// 广告类型(FB/AdMob 插页,视频,旗帜)
/// </summary>
public enum AdType
{
    FBPAGE,
    FBVIDEO,
    FBBANNER,
    MOBPAGE,
    MOBVIDEO,
    MOBBANNER
}
