/*
 * Holds the player's persistent state in static fields: coins, premium flag, costume, highest
 * level, character definitions and one wait timer. The constructor loads all of these from
 * ObscuredPrefs and the characterData resource. It must run before the static members that read
 * characters or the timer. Setters write through to ObscuredPrefs, and for coins and costume also
 * to UIContext; Save flushes prefs to storage. The wait timer stores a start time and a duration,
 * and the remaining time is derived from the current clock.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    /// <summary>
    /// Becomes true only after the constructor has loaded everything, and isInit reports it.
    /// </summary>
    private static ObscuredBool isInitialized = false;
    private static ObscuredBool isPremium = false;

    public const string premiumKey = "premium";
    public const string highestLevelKey = "highestLevel";

    public const string intelKey = "intel";
    public const string completeKey = "complete";
    public const string timeLimitKey = "timeLimit";

    private static ObscuredString _waitTime;
    private static DateTime _waitDateTime;
    private static ObscuredFloat _waitTimeLeft;
    private static ObscuredBool _hasWait = false;

    private static ObscuredString _highestLevel = "1_0";

    private static Dictionary<string, ICharacter> characterData;
    private static ICharacter[] characterDataList;

    private static ObscuredInt coin;

    public PlayerData()
    {
        InitCharacters();
        var startingCharacter = ObscuredPrefs.GetString("costume", "normal");

        // Premium depends on the key existing, not on its value. BuyPremium stores 0, and that
        // still counts.
        isPremium = ObscuredPrefs.HasKey(premiumKey);
        UIContext.Store("costume", startingCharacter, true);

        // A new save starts with 1000 coins.
        coin = ObscuredPrefs.GetInt("coin", 1000);
        UIContext.Store("coin", coin, true);
        // Each constructed instance adds one handler, and each handler adds the picked-up amount
        // once through currentCoin.
        BasePickable.coinE += BasePickable_coinE;

        _highestLevel = ObscuredPrefs.GetString(highestLevelKey, "1_0");

        _hasWait = ObscuredPrefs.HasKey("waitTime");
        // A saved wait is restored as its start time and its duration. DateTime.Parse reads the
        // current-culture text written by SetupWaitTime and throws on text it cannot read.
        if (_hasWait)
        {
            _waitTime = ObscuredPrefs.GetString("waitTime");
            _waitDateTime = DateTime.Parse(_waitTime);
            _waitTimeLeft = ObscuredPrefs.GetFloat("timeLeft");
        }

        isInitialized = true;
    }

    public static ObscuredString HighestLevel
    {
        get { return _highestLevel; }
    }

    public static ObscuredBool premium
    {
        get { return isPremium; }
    }

    public static bool isInit
    {
        get { return isInitialized; }
    }

    public static void BuyPremium()
    {
        RestorePurchase.isPremiumRestored = 1;
        ObscuredPrefs.SetInt(premiumKey, 0);
        isPremium = true;
        // Goes through the setter, so the bonus reaches UIContext and prefs; for example, 1000
        // coins become 3000.
        currentCoin += 2000;
        MainMenuController.OnRefreshUI();
    }

    public static ObscuredInt currentCoin
    {
        get { return coin; }
        set
        {
            // Every assignment, including each +=, updates UIContext and ObscuredPrefs at once.
            // Save still has to flush them to storage.
            coin = value;
            UIContext.Store("coin", coin, true);
            ObscuredPrefs.SetInt("coin", coin);
        }
    }

    private void BasePickable_coinE(int amount)
    {
        currentCoin += amount;
    }

    private void OnDestroy()
    {
        BasePickable.coinE -= BasePickable_coinE;
    }

    public static void SelectCharacter(string id)
    {
        // Stored as given. GetCurrentCharacter later throws KeyNotFoundException if the id is not
        // a loaded character.
        UIContext.Store("costume", id, true);
        ObscuredPrefs.SetString("costume", id);
    }

    public static void SetHighestLevel(string levelID)
    {
        // Overwrites whatever was stored, with no comparison. Null or empty resets it to the
        // default "1_0".
        if (string.IsNullOrEmpty(levelID))
        {
            _highestLevel = "1_0";
        }
        else
        {
            _highestLevel = levelID;
        }

        ObscuredPrefs.SetString(highestLevelKey, _highestLevel);
    }

    public static ObscuredFloat waitTimeLeft
    {
        get
        {
            // The wait set at _waitDateTime less the time elapsed since: 60 set and 10 s elapsed gives 50.
            return _waitTimeLeft - (float)(DateTime.Now - _waitDateTime).TotalSeconds;
        }
        // Stores the raw value without moving the start time, so the getter subtracts time already
        // elapsed. Setting 30 twenty seconds after the start reads back as 10.
        set
        {
            _waitTimeLeft = value;
            ObscuredPrefs.SetFloat("timeLeft", _waitTimeLeft);
        }
    }

    public static ObscuredString waitTime
    {
        get { return _waitTime; }
        // Persists the text only. _waitDateTime is not reparsed, so the derived time left stays
        // the same until the next load.
        set
        {
            _waitTime = value;
            ObscuredPrefs.SetString("waitTime", value);
        }
    }

    public static DateTime getWaitTime
    {
        get { return _waitDateTime; }
    }

    public static void SetupWaitTime(float timeToWait)
    {
        // Ignored while a wait is active, so the first duration stands until FinishWaitTime.
        if (!_hasWait)
        {
            _waitTimeLeft = timeToWait;
            ObscuredPrefs.SetFloat("timeLeft", _waitTimeLeft);
            waitTime = DateTime.Now.ToString();
            // Reparsing the saved text keeps the in-memory start equal to what a later load
            // parses, because the text drops fractions of a second.
            _waitDateTime = DateTime.Parse(_waitTime);
            _hasWait = true;
        }
    }

    public static void FinishWaitTime()
    {
        if (_hasWait)
        {
            // Only the start text is removed. timeLeft stays stored, but without waitTime the next
            // load sees no wait.
            ObscuredPrefs.DeleteKey("waitTime");
            _hasWait = false;
        }
    }

    public static void ReduceWaitTime(float seconds)
    {
        // Moving the start earlier lowers the derived time left by the same amount: with 50 left,
        // reducing by 20 leaves 30. This runs whether or not a wait is active.
        _waitDateTime = _waitDateTime.AddSeconds(-seconds);
        waitTime = _waitDateTime.ToString();
    }

    public static ObscuredBool hasWait
    {
        get { return _hasWait; }
    }

    public static void Save()
    {
        // Writes pending prefs to storage. SaveData calls this on pause, on focus loss and on
        // quit.
        ObscuredPrefs.Save();
    }

    public static void SetInt(string key, int val)
    {
        ObscuredPrefs.SetInt(key, val);
    }

    public static int GetInt(string key, int initialValue = 0)
    {
        return ObscuredPrefs.GetInt(key, initialValue);
    }

    public static void SetString(string key, string val)
    {
        ObscuredPrefs.SetString(key, val);
    }

    public static ICharacter[] GetAllCharacters
    {
        get { return characterDataList; }
    }

    public static ICharacter GetCharacter(string id)
    {
        // Throws KeyNotFoundException for an unknown id, as GetCurrentCharacter and
        // GetCharacterUpgrade do.
        return characterData[id];
    }

    public static ICharacter GetCurrentCharacter()
    {
        return characterData[UIContext.Get<string>("costume")];
    }

    public static CharacterUpgrade GetCharacterUpgrade(string charId, string upgradeId)
    {
        return characterData[charId].curLevelUpgrade(upgradeId);
    }

    private void InitCharacters()
    {
        var charData = Resources.Load<TextAsset>("characterData");
        var json = new JSONObject(charData.text);
        characterData = new Dictionary<string, ICharacter>();
        // The array's runtime type is CharacterData[] even though the field is ICharacter[], so
        // only CharacterData objects can be stored in it.
        characterDataList = new CharacterData[json.Count];

        for (int i = 0; i < json.Count; i++)
        {
            var data = json[i];
            var curData = new CharacterData(data);

            // A repeated id is logged and left out of the lookup, so the first entry wins there.
            // Every entry still goes into the list.
            try
            {
                characterData.Add(curData.id, curData);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            characterDataList[i] = curData;
        }
    }
}
