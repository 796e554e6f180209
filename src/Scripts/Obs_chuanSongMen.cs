/*
 * Holds the grid row, column and map value that MapCtrl passes to InitState, in public fields.
 */
using UnityEngine;

public class Obs_chuanSongMen : MonoBehaviour 
{
	[HideInInspector]
	public int high;
	[HideInInspector]
	public int wide;
	[HideInInspector]
	public int mapType;

	public void InitState(int _high, int _wide, int _mapType)
	{
		high = _high;
		wide = _wide;
		mapType = _mapType;
	}

}
