/*
 * Bobs the child "item" up and down without end using iTween, starting from Start. Each leg moves
 * 0.3 units over 1.2 s and names the other leg as its oncomplete callback on this gameObject, so
 * Move and MoveCallBack call each other in turn. ScaleChange and its callback form the same kind
 * of pair, scaling "4001_yz" between 0.7 and 1.
 */
using System.Collections;
using UnityEngine;
public class Prop_ciLun : MonoBehaviour
{
    private Hashtable moveHas = new Hashtable();
    private Hashtable scaleHas = new Hashtable();

    // Use this for initialization
    void Start()
    {
        Move();
    }
    private void Move()
    {
        MoveConfig(1.2f, new Vector3(0, 0.3f, 0), "MoveCallBack");
        iTween.MoveBy(transform.Find("item").gameObject, moveHas);
    }

    private void MoveCallBack()
    {
        MoveConfig(1.2f, new Vector3(0, -0.3f, 0), "Move");
        iTween.MoveBy(transform.Find("item").gameObject, moveHas);
    }

    /// <summary>
    /// Callbacks are found by their method-name string, so renaming Move or MoveCallBack breaks the
    /// loop. moveHas is cleared first because Hashtable.Add throws on a duplicate key.
    /// </summary>
    private void MoveConfig(float _time,Vector3 _targetPos, string _callBackName)
    {
        moveHas.Clear();
        moveHas.Add("time", _time);
        moveHas.Add("amount", _targetPos);
        moveHas.Add("oncomplete", _callBackName);
        moveHas.Add("easetype", iTween.EaseType.linear);
        moveHas.Add("oncompletetarget", gameObject);
    }

    private void ScaleChange()
    {
        ScaleChangeConfig(1.2f, new Vector3(0.7f, 0.7f, 0.7f), "ScaleChangeCallBack");
        iTween.ScaleTo(transform.Find("4001_yz").gameObject, scaleHas);
    }

    private void ScaleChangeCallBack()
    {
        ScaleChangeConfig(1.2f, new Vector3(1, 1, 1), "ScaleChange");
        iTween.ScaleTo(transform.Find("4001_yz").gameObject, scaleHas);
    }

    private void ScaleChangeConfig(float _time,Vector3 _targetScale, string _callBackName)
    {
        scaleHas.Clear();
        scaleHas.Add("time", _time);
        scaleHas.Add("scale", _targetScale);
        scaleHas.Add("oncomplete", _callBackName);
        scaleHas.Add("easetype", iTween.EaseType.linear);
        scaleHas.Add("oncompletetarget", gameObject);
    }
    private void OnDestroy()
    {
        iTween.Stop(transform.Find("item").gameObject);
    }
    private void OnDisable()
    {
        iTween.Stop(transform.Find("item").gameObject);
    }
}
