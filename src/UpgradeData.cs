/*
 * Describes one upgrade read from JSON, with level values and step prices, and tracks the current
 * character's progress through it. Progress is saved under the upgrade id joined directly to the
 * character name, defaults to that character's upgrade level, and is capped by the character's max
 * level. RefreshData must run again when the selected character changes; the constructor runs it
 * for the costume stored in UIContext.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class UpgradeData : IUpgrade
{
    readonly string _id;
    readonly string _name;
    readonly float[] _levels;
    readonly int[] prices;

    int _curProgress;
    int _progressLimit;
    int _maxProgress;
    private bool isCharLocked;
    private string curChar;

    public UpgradeData(JSONObject json)
    {
        _id = json["id"].str;
        _name = json["name"].str;

        JSONObject levelsJson = json["levels"];
        
        _levels = new float[levelsJson.Count];
        int counter;
        for (counter = 0; counter < levelsJson.Count; counter++)
        {
            _levels[counter] = levelsJson[counter].f;
        }

        JSONObject pricesJson = json["prices"];

        prices = new int[pricesJson.Count];
        // maxProgress is the number of prices, while the per-character cap comes from RefreshData.
        _maxProgress = pricesJson.Count;
        for (int i = 0; i < pricesJson.Count; i++)
        {
            prices[i] = (int)pricesJson[i].f;
        }

        RefreshData(UIContext.Get<string>("costume"));
    }

    public string id
    {
        get
        {
            return _id;
        }
    }

    public string name
    {
        get
        {
            return _name;
        }
    }

    public float curLevel
    {
        get
        {
            // Progress counts bought steps, so levels [1, 1.5, 2] at progress 2 give 1.5; zero
            // progress gives 0.
            if (_curProgress == 0)
                return 0;
            return _levels[_curProgress - 1];
        }
    }

    public int curLevelIndex
    {
        get
        {
            if (_curProgress == 0)
                return 0;
            
            // Finds the first level equal to curLevel and adds one; with distinct levels this
            // equals progress, e.g. 1.5 at index 1 gives 2.
            int index = Array.IndexOf(_levels, curLevel);

            index++;

            return index;
        }
    }

    public int price
    {
        get
        {
            // Zero at or past the cap; otherwise the next step's price, e.g. prices [100, 250,
            // 500] at progress 1 give 250.
            if(_curProgress >= progressLimit)
                return 0;
            
            return prices[_curProgress];
        }
    }

    public void BuyUpgrade()
    {
        int coinUsed = price;
        // Clamped to the cap, so buying at the limit leaves progress unchanged and reports a price
        // of 0.
        _curProgress = Mathf.Clamp(_curProgress + 1, 0, _progressLimit);
        PlayerData.SetInt("" + _id + curChar, _curProgress);
        
        // The price sent is the one paid for this step, read before the increment.
        AnalyticsController.SendUpgradeEvent(new UpgradeEventData(_id, _curProgress, coinUsed, curChar));
    }

    public bool isLocked
    {
        get
        {
            return isCharLocked;
        }
    }

    public float maxProgress
    {
        get
        {
            return _maxProgress;
        }
    }

    public void RefreshData(string characterId)
    {
        curChar = PlayerData.GetCharacter(characterId).name;

        var charUpgrade = PlayerData.GetCharacterUpgrade(characterId, _id);

        _curProgress = PlayerData.GetInt("" + _id + curChar, charUpgrade.curLevel);
        _progressLimit = charUpgrade.maxLevel;

        isCharLocked = PlayerData.GetCharacter(characterId).isLocked;

    }

    public int curProgress
    {
        get
        {
            return _curProgress;
        }
    }

    public float progressLimit
    {
        get
        {
            return _progressLimit;
        }
    }
}

[Serializable]
public class UpgradeDetail
{
    public string id;
    public string name;
    public List<float> levels;
    public List<int> prices;

    public UpgradeDetail(string id, string name)
    {
        this.id = id;
        this.name = name;
        levels = new List<float>();
        prices = new List<int>();
    }

    /// <summary>
    /// Keeps the given lists themselves, not copies.
    /// </summary>
    public UpgradeDetail(string id, string name, List<float> levelsVal, List<int> pricesVal)
    {
        this.id = id;
        this.name = name;
        levels = levelsVal;
        prices = pricesVal;
    }
	
}
