/*
 * Serializable plain records: one for a character's details and one for an upgrade's id, current
 * level and maximum level. They hold data and contain no logic.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterDetail
{
    public string id;
    public string skinName;
    public string name;
    public bool isLocked;
    public List<CharacterUpgrade> upgradeData;

    /// <summary>
    /// Starts with an empty upgrade list, so callers can add to it without a null check.
    /// </summary>
    public CharacterDetail(string id, string name, string skinName, bool locked)
    {
        this.id = id;
        this.name = name;
        this.skinName = skinName;
        isLocked = locked;
        this.upgradeData = new List<CharacterUpgrade>();
    }

    public CharacterDetail(string id, string name, string skinName, bool locked, List<CharacterUpgrade> data)
    {
        this.id = id;
        this.name = name;
        this.skinName = skinName;
        isLocked = locked;
        // Keeps the caller's list reference, so later changes to that list show up here.
        this.upgradeData = data;
    }
}

[System.Serializable]
public class CharacterUpgrade
{
    public string id;
    public int curLevel;
    public int maxLevel;
}
