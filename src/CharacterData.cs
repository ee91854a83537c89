/*
 * Builds one character's data from a JSON object: its id, name, skin, lock state and upgrades
 * keyed by upgrade id. The lock state combines the JSON default with a purchase flag that Buy
 * stores in PlayerPrefs under the character's id.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterData : ICharacter
{
    private readonly string _id;
    public string id { get { return _id; } }

    private readonly string _name;
    public string name { get { return _name; } }

    private readonly string _skinName;
    public string skinName { get { return _skinName; } }

    private readonly Dictionary<string, CharacterUpgrade> upgradeData;

    private bool _isLocked;
    public bool isLocked { get { return _isLocked; } }

    public CharacterData(JSONObject json)
    {
        _id = json["id"].str;
        _name = json["name"].str;
        _skinName = json["skinName"].str;

        var saveData = PlayerPrefs.GetInt(_id, 0);
        // A stored 1 means bought, so the character is unlocked. Any other value, including the
        // default 0, falls back to the JSON isLocked flag.
        _isLocked = saveData != 1 ? json["isLocked"].b : false;

        upgradeData = new Dictionary<string, CharacterUpgrade>();

        var upgradeList = json["upgradeData"].list;

        for (int i = 0; i < upgradeList.Count; i++)
        {
            var upgrade = new CharacterUpgrade();
            upgrade.id = upgradeList[i]["id"].str;
            // JSON numbers arrive as floats and the cast truncates them, so 2.9 becomes 2.
            upgrade.curLevel = (int)upgradeList[i]["curLevel"].f;
            upgrade.maxLevel = (int)upgradeList[i]["maxLevel"].f;

            // Two upgrades with the same id make Add throw, which aborts the constructor.
            upgradeData.Add(upgrade.id, upgrade);
        }
    }

    public CharacterUpgrade curLevelUpgrade(string id)
    {
        // Throws KeyNotFoundException for an id that was not in the JSON.
        return upgradeData[id];
    }

    public void Buy()
    {
        PlayerPrefs.SetInt(id, 1);
        _isLocked = false;

        MainMenuController.OnRefreshUI();
    }
}
