using UnityEngine;

public class LevelStarData
{
    public int id;

    /// <summary>
    /// 0 未完成 1 完成未领取 2 完成已领取
    /// </summary>
    public int isPass;

    public int starNum;

    /// <summary>
    /// Kept separately from isPass, even though isPass value 2 already means the reward was
    /// claimed.
    /// </summary>
    public int isGetReward;
}
