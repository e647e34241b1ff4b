/*
 * Groups four serializable color settings with green, gray, white and yellow defaults and holds no
 * logic.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class CPC_Visual
{
    public Color pathColor = Color.green;
    public Color inactivePathColor = Color.gray;
    public Color frustrumColor = Color.white;
    public Color handleColor = Color.yellow;
}
