/*
 * Base for UI panels, with shared helpers that pop, scale or slide an object and then report back,
 * plus one that shrinks text to a width limit. UIScaleToAnimation drives iTween and reports to a
 * method named by string. UIIEScaleTo and UIMoveTo run IELerpTo as a coroutine on this component
 * and call back with a delegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI界面基类(界面动画)
/// </summary>
public class UIManage : MonoBehaviour
{
    /// <summary>
    /// 显示并缩放动画(iTween),结束后向目标物体发送回调方法
    /// </summary>
    /// <param name="_obj">缩放物体</param>
    /// <param name="_from">起始大小</param>
    /// <param name="_to">结束大小</param>
    /// <param name="_time">时间</param>
    /// <param name="_callBack">回调方法名</param>
    /// <param name="_target">回调物体</param>
    public void UIScaleToAnimation(GameObject _obj, Vector3 _from, Vector3 _to, float _time, string _callBack = "", GameObject _target = null)
    {
        // Activated first, so a hidden object can pop in from _from.
        _obj.SetActive(true);
        _obj.transform.localScale = _from;

        Hashtable args = new Hashtable();
        args.Add("scale", _to);
        args.Add("time", _time);
        args.Add("easetype", iTween.EaseType.linear);
        if (!string.IsNullOrEmpty(_callBack))
        {
            // Only with a name given does iTween send a completion message, by that name, to
            // _target.
            args.Add("oncomplete", _callBack);
            args.Add("oncompletetarget", _target);
        }
        iTween.ScaleTo(_obj, args);
    }

    /// <summary>
    /// 缩放动画(协程),结束后回调
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_from"></param>
    /// <param name="_to"></param>
    /// <param name="_time"></param>
    /// <param name="_callBack"></param>
    public void UIIEScaleTo(GameObject _obj, Vector3 _from, Vector3 _to, float _time, System.Action _callBack = null)
    {
        _obj.transform.localScale = _from;
        // The coroutine belongs to this component, so deactivating its GameObject stops the
        // animation and the callback never runs.
        StartCoroutine(IELerpTo(_from, _to, _time, _value => _obj.transform.localScale = _value, _callBack));
    }

    /// <summary>
    /// 移动动画(协程,本地坐标),结束后回调
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_from"></param>
    /// <param name="_to"></param>
    /// <param name="_time"></param>
    /// <param name="_callBack"></param>
    public void UIMoveTo(GameObject _obj, Vector3 _from, Vector3 _to, float _time, System.Action _callBack = null)
    {
        _obj.transform.localPosition = _from;
        StartCoroutine(IELerpTo(_from, _to, _time, _value => _obj.transform.localPosition = _value, _callBack));
    }

    /// <summary>
    /// 每帧插值并设置(缩放或位置),结束后回调
    /// </summary>
    IEnumerator IELerpTo(Vector3 _from, Vector3 _to, float _time, System.Action<Vector3> _set, System.Action _callBack)
    {
        float t = 0;
        while (t < _time)
        {
            // Waiting first leaves _from on screen for one frame. With _time 0 or less the loop is
            // skipped, and _to and the callback apply at once.
            yield return null;
            t += Time.deltaTime;
            // Vector3.Lerp clamps the fraction to 1, so a long last frame does not overshoot. With
            // _time 0.3 and 0.1 s frames, the fractions run about 1/3, 2/3 and 1.
            _set(Vector3.Lerp(_from, _to, t / _time));
        }
        // Sets the exact target, whatever rounding the last fraction had.
        _set(_to);

        if (_callBack != null)
        {
            _callBack();
        }
    }

    /// <summary>
    /// 文字超出最大宽度时缩小,图标保持在文字左边
    /// </summary>
    /// <param name="_text"></param>
    /// <param name="_maxWidth"></param>
    /// <param name="_icon"></param>
    public void TextMsgScaleChange(Text _text, float _maxWidth, GameObject _icon)
    {
        // preferredWidth ignores the transform's scale, so repeated calls measure the same width.
        float width = _text.preferredWidth;
        float scale = 1;
        if (width > _maxWidth)
        {
            // For example, width 300 and _maxWidth 200 give scale 0.667. A width within the limit
            // resets the scale to 1.
            scale = _maxWidth / width;
        }
        _text.transform.localScale = new Vector3(scale, scale, 1);

        float iconWidth = _icon.GetComponent<RectTransform>().rect.width * _icon.transform.localScale.x;
        Vector3 textPos = _text.transform.localPosition;
        // With both pivots centred horizontally, the icon's right edge touches the text's left
        // edge. For the example above, the icon centre sits at textPos.x minus 100 minus half the
        // icon width.
        _icon.transform.localPosition = new Vector3(textPos.x - width * scale * 0.5f - iconWidth * 0.5f, _icon.transform.localPosition.y, _icon.transform.localPosition.z);
    }
}
