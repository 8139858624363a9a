/*
 * Names the asset bundle and asset that hold one step's background material.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BackgroundMaterialData
{
    public string stepBackgroundBundleName;
    public string stepBackgroundAssetName;

    public BackgroundMaterialData()
    {
    }
}
