/*
 * Serializable record of a spawn chance, maximum count, rotate flag and 2D spacing, copied
 * unchanged from the constructor's arguments.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjSpawnData
{
    public int chance;
    public int maxNum;
    public bool rotate;
    public Vector2 space;

    public ObjSpawnData(int ch, int mN, bool rot, Vector2 spa)
    {
        chance = ch;
        maxNum = mN;
        rotate = rot;
        space = spa;
    }
}
