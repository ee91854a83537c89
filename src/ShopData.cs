/*
 * Shop catalogue asset holding a list of items. Each item has a name, a product id, a type, an
 * icon, a best-deal flag and a bonus value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ShopAsset", menuName = "Data/ShopAsset", order = 1)]
public class ShopData : ScriptableObject
{
	public List<ShopItem> items;
}

[Serializable]
public class ShopItem
{
    public string name;
    public string id;
    public ShopType type;
    public Sprite icon;
    public bool bestDeal;
    public int bonusVal;
}
