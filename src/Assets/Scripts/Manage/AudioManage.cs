/*
 * Plays sound prefabs loaded from Resources, creating each through the object pool under the scene
 * object named "AudioSourceList", and follows the player's sound setting from LoadSaveXML. When
 * sound is off, only the background music is still created, and it is muted, so InitSoundVoice can
 * later unmute it by setting every pooled source's volume to match the setting. Awake must find
 * that scene object before PlaySound or InitSoundVoice runs.
 */
using UnityEngine;

public class AudioManage : MonoSingleton<AudioManage>
{
    /// <summary>
    /// 发射子弹
    /// </summary>
    public const string HUOPAO = "Prefab/Sound/HuoPao";
    /// <summary>
    /// 获的金币
    /// </summary>
    public const string SOUND_MONEY = "Prefab/Sound/Sound_money";
    /// <summary>
    /// 吃掉星星
    /// </summary>
    public const string SOUND_EATSTAR = "Prefab/Sound/EatStar";
    /// <summary>
    /// 击中5015
    /// </summary>
    public const string SOUND_HIT5015 = "Prefab/Sound/Hit5015";

    /// <summary>
    /// 使用护盾
    /// </summary>
    public const string SOUND_USESHIELD = "Prefab/Sound/UseShield";
    /// <summary>
    /// 人物死亡
    /// </summary>
    public const string SOUND_PDIE = "Prefab/Sound/DieSound";

    /// <summary>
    /// 人物死亡(番茄)
    /// </summary>
    public const string SOUND_PDIE_HAN = "Prefab/Sound/DieSound_han";
    /// <summary>
    /// 本局bgm
    /// </summary>
    public const string SOUND_BGM = "Prefab/Sound/bgm";
    /// <summary>
    /// 收集星星1
    /// </summary>
    public const string SOUND_GETSTAR1 = "Prefab/Sound/UIGetStar_1";
    /// <summary>
    /// 收集星星2
    /// </summary>
    public const string SOUND_GETSTAR2 = "Prefab/Sound/UIGetStar_2";
    /// <summary>
    /// 收集星星3
    /// </summary>
    public const string SOUND_GETSTAR3 = "Prefab/Sound/UIGetStar_3";
    /// <summary>
    /// 抽卡bgm
    /// </summary>
    public const string SOUND_LUCKDRAWBGM = "Prefab/Sound/LuckDrawBgm";
    /// <summary>
    /// 庆祝
    /// </summary>
    public const string SOUND_CONGRATULATION = "Prefab/Sound/Congratulation";
    /// <summary>
    /// 成功
    /// </summary>
    public const string SOUND_SUCCESS = "Prefab/Sound/Success";
    /// <summary>
    /// 死亡面板
    /// </summary>
    public const string SOUND_DIEPANEL = "Prefab/Sound/DiePanel";
    /// <summary>
    /// 按钮点击
    /// </summary>
    public const string SOUND_CLICKBTN = "Prefab/Sound/ClickBtn";

    public const string GAMESCENE_PARENTTRAS = "AudioSourceList";

    private Transform audioSourceTras;
    /// <summary>
    /// Holds only the most recently spawned sound, and earlier instances are not tracked here.
    /// </summary>
    private GameObject _audioClipObj;

    private void Awake()
    {
        audioSourceTras = GameObject.Find(GAMESCENE_PARENTTRAS).transform;
    }
    public void PlaySound(string _soundPath, string _parentPath = "")
    {
        // A value of 1 means sound is on, and any other value takes the muted path.
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlaySound == 1)
        {
            _audioClipObj = Pool.GetInstance().Creat(Resources.Load(_soundPath) as GameObject, Vector3.zero, audioSourceTras);
            _audioClipObj.GetComponent<AudioSource>().Play();
        }
        else
        {
            // The path is compared by string value, so while sound is off only a call passing
            // exactly SOUND_BGM spawns anything, and all other clips are skipped.
            if (_soundPath == SOUND_BGM)
            {
                _audioClipObj = Pool.GetInstance().Creat(Resources.Load(_soundPath) as GameObject, Vector3.zero, audioSourceTras);
                _audioClipObj.GetComponent<AudioSource>().Play();
                // Volume is zeroed after Play, so the music keeps running silently and carries on
                // from its current position once InitSoundVoice restores the volume.
                _audioClipObj.GetComponent<AudioSource>().volume = 0;
            }
        }
    }
    /// <summary>
    /// 初始化音频
    /// </summary>
    public void InitSoundVoice()
    {
        // Does nothing if the list object was not found or holds no pooled sounds yet.
        if (audioSourceTras != null && audioSourceTras.childCount > 0)
        {
            if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isPlaySound == 1)
            {
                // Expects every child of the list to carry an AudioSource, because GetComponent is
                // used on each one without a check.
                for (int i = 0; i < audioSourceTras.childCount; i++)
                {
                    audioSourceTras.GetChild(i).GetComponent<AudioSource>().volume = 1;
                }
            }
            else
            {
                for (int i = 0; i < audioSourceTras.childCount; i++)
                {
                    audioSourceTras.GetChild(i).GetComponent<AudioSource>().volume = 0;
                }
            }
        }
    }
}
