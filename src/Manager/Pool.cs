/*
 * Reuses game objects by keeping deactivated instances in lists keyed by name. Creat takes one
 * from the list matching the prefab's clone name or instantiates a new one, and Recovery
 * deactivates an object and files it under its current name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoSingleton<Pool>
{
    public Dictionary<string, ArrayList> dic = new Dictionary<string, ArrayList>();


    public GameObject Creat(GameObject _gPrefab, Vector3 _pos, Transform _parentTras)
    {
        GameObject _gObj;
        // Unity names copies made by Instantiate "<prefab name>(Clone)". A prefab "Bullet"
        // therefore looks up "Bullet(Clone)", the same key Recovery uses when that copy is
        // returned.
        string name = _gPrefab.name + "(Clone)";
        if (dic.ContainsKey(name) && dic[name].Count > 0)
        {
            ArrayList list = dic[name];
            _gObj = (GameObject)list[0];
            list.RemoveAt(0);
            _gObj.SetActive(true);
            _gObj.transform.SetParent(_parentTras);
            _gObj.transform.position = _pos;
        }
        else
        {
            _gObj = Instantiate(_gPrefab);
            _gObj.transform.SetParent(_parentTras);
            _gObj.transform.position = _pos;
        }

        return _gObj;
    }

    public GameObject Recovery(GameObject _gObj)
    {
        if (dic.ContainsKey(_gObj.name))
        {
            dic[_gObj.name].Add(_gObj);
        }
        else
        {
            // The first object returned under a name creates that name's list.
            dic[_gObj.name] = new ArrayList { _gObj };
        }

        _gObj.SetActive(false);
        return _gObj;
    }
}
