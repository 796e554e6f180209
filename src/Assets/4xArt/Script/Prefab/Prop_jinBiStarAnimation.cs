/*
 * Flips the child "item" horizontally back and forth without end, and owns a linked yz object that
 * is destroyed whenever this prop is disabled or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Prop_jinBiStarAnimation : MonoBehaviour
{
    private float scaleX;
    private GameObject ani_item;
    [HideInInspector]
    public GameObject yz;
    private float s_t;
    private float _lastScaleX;
    private float _targetScaleX;

    private void Awake()
    {
        ani_item = transform.Find("item").gameObject;
    }

    // Use this for initialization
    public void InitState(GameObject _yz)
    {
        yz = _yz;
    }
    void Start()
    {

    }

    void ScaleToOp()
    {
        StartCoroutine(WaitForScaleXAni());
    }

    /// <summary>
    /// Lerps the x scale from scaleX to -scaleX while s_t grows by 0.6 per second, so each flip
    /// takes about 1.67 s. It then snaps to the target, negates scaleX and starts the next flip
    /// through ScaleToOp.
    /// </summary>
    IEnumerator WaitForScaleXAni()
    {
        s_t = 0;
        _lastScaleX = scaleX;
        _targetScaleX = -scaleX;
        while (s_t < 1.0f)
        {
            s_t += Time.deltaTime * 0.6f;
            ani_item.transform.localScale = Vector3.Lerp(new Vector3(_lastScaleX, 1, 1),
                new Vector3(_targetScaleX, 1, 1), s_t);
            yield return null;
        }
        ani_item.transform.localScale = new Vector3(_targetScaleX, 1, 1);
        scaleX = -scaleX;
        ScaleToOp();
    }

    private void OnDestroy()
    {
        Destroy(yz);
    }
    private void OnDisable()
    {
        Destroy(yz);
    }
}
