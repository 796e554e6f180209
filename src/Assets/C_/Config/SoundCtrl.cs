/*
 * Returns this object to the Pool once its AudioSource clip's length has elapsed after each
 * enable. It needs an AudioSource with a clip, and disabling or destroying it cancels the pending
 * return.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SoundCtrl : MonoBehaviour
{
    private AudioSource _audioSource;

    private void Awake()
    {
        this._audioSource = this.GetComponent<AudioSource>();
    }
    private void OnEnable()
    {
        Invoke("InvokeRecovery", this._audioSource.clip.length);
    }
    private void InvokeRecovery()
    {
        MonoSingleton<Pool>.GetInstance().Recovery(this.gameObject);
    }
    private void OnDisable()
    {
        this.CancelInvoke();
    }
    private void OnDestroy()
    {
        this.CancelInvoke();
    }
}
