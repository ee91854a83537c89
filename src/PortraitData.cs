/*
 * Asset that maps string keys to sprites, created from the Data/Portrait menu. Each entry pairs
 * one key with one image.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "PortraitData", menuName = "Data/Portrait", order = 1)]
public class PortraitAsset : ScriptableObject
{
    [SerializeField]private PortraitData[] datas;

    /// <summary>
    /// Linear scan in array order. With duplicate keys the first entry wins, and with no match the
    /// result is null.
    /// </summary>
    public Sprite GetSprite(string key)
    {
        for (int i = 0; i < datas.Length; i++)
        {
            if (datas[i].key == key)
            {
                return datas[i].img;
            }
        }
        return null;
    }
}

[Serializable]
public class PortraitData
{
    public string key;
    public Sprite img;
}
