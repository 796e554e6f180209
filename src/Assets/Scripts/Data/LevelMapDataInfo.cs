/*
 * Plain record pairing an id with a jagged array of integers.
 */
using UnityEngine;

public class LevelMapDataInfo
{
    public int id;
    public int[][] itemList;
}
