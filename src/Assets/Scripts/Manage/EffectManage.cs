using UnityEngine;

/// <summary>
/// Spawns particle prefabs from Resources/Effect under the scene object "EffectList".
/// </summary>
public class EffectManage : MonoSingleton<EffectManage>
{
    /// <summary>
    /// 吃金币
    /// </summary>
    public const string EAT_JINBI = "MagicNovaYellow";
    /// <summary>
    /// 吃点
    /// </summary>
    public const string EAT_POINT = "MagicNovaYellow_point";
    /// <summary>
    /// 火炮子弹碰撞
    /// </summary>
    public const string HUOPAO_BULLET_BOOM = "TallExplosionFire";
    private GameObject effObj;

    private Transform effectParent;
    // Use this for initialization
    void Awake()
    {
        // The scene must contain "EffectList" when Awake runs.
        effectParent = GameObject.Find("EffectList").transform;
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="_effectPath"></param>
    /// <param name="_pos"></param>
    public void CreatEffect(string _effectPath, Vector3 _pos)
    {
        // Loads "Effect/" plus the given name. GetComponentInChildren also checks the root, so the
        // ParticleSystem may sit on either.
        effObj = Pool.GetInstance().Creat(Resources.Load("Effect/" + _effectPath) as GameObject, _pos, effectParent);
        effObj.GetComponentInChildren<ParticleSystem>().Play();
    }
}
