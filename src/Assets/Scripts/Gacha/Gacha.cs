/*
 * Serializable gacha data: each prize's drop weight, image id and category, and a master table of
 * prizes plus sample ids.
 */
using System;
using UnityEngine;

[Serializable]
public class Gacha
{
    public float DropPercent = 0;
    public string ImageName = "";
    public string Category = "";
}

[Serializable]
public class GachaMaster
{
    public Gacha[] Gachas;
	public string[] Samples;
}
