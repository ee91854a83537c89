/*
 * Builds custom analytics events and sends them through TTAnalytics. Every Send method calls
 * RefreshAnalyticsDictionary first, which clears one shared dictionary and fills it with common
 * fields: coins, UTC offset, Unix time, an increasing event count, the day and session counters,
 * the current character and upgrade levels. Each Send method then adds its own keys. Initialize
 * must run first, because it loads PlayID and the day and session counters from PlayerPrefs and
 * sends the once-per-run session event. SendEndLevelEvent reuses the weapon flags and first-play
 * flag that SendStartLevelEvent set, so an end event describes the play whose start was sent last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Solvorio.Gameplay;
using Fentaza.Analytics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Snapshot of the common counters, taken fresh for every event.
/// </summary>
public struct GlobalAnalyticsData {
    public int LogTime;
    public int EventCount;
    public int DayCount;
    public int SessionCount;

    public GlobalAnalyticsData(int logTime, int eventCount, int dayCount, int sessionCount){
        LogTime = logTime;
        EventCount = eventCount;
        DayCount = dayCount;
        SessionCount = sessionCount;
    }
}

/// <summary>
/// End-of-level values, filled in by AnalyticsEventSender from the gameplay state.
/// </summary>
public struct EndPlayData {
    public string LevelID;
    public EndLevelResult EndResult;
    public int CoinEarned;
    public int PlayDuration;
    public int StarEarned;
    public int IntelObtained;
    public int ReviveCount;
    public int MelriTecCollected;

    public EndPlayData(
        string levelID, 
        EndLevelResult endResult, 
        int coinEarned, 
        int playDuration, 
        int starEarned, 
        int intelObtained,
        int reviveCount,
        int melritecCollected){
        
        this.LevelID = levelID;
        this.EndResult = endResult;
        this.CoinEarned = coinEarned;
        this.PlayDuration = playDuration;
        this.StarEarned = starEarned;
        this.IntelObtained = intelObtained;
        this.ReviveCount = reviveCount;
        this.MelriTecCollected = melritecCollected;
    }
}

public struct UpgradeEventData {
    public string upgradeID;
    public int level;
    public int coinUsed;
    public string characterId;

    public UpgradeEventData(string upgradeID, int level, int coinUsed, string charId){
        this.upgradeID = upgradeID;
        this.level = level;
        this.coinUsed = coinUsed;
        this.characterId = charId;
    }
}

public static class AnalyticsController {

    /// <summary>
    /// Keeps SessionStartEvent to a single send per app run.
    /// </summary>
    static bool newSession = true;	
    static int sessionCount = 1;
    static int eventCount = 0;
    static int matchTriggered = 0;
    static int dayCount = 0;
    public static int PlayID;
    /// <summary>
    /// Written by SendStartLevelEvent and read back by SendEndLevelEvent.
    /// </summary>
    static bool isFirstPlay;

    /// <summary>
    /// One dictionary shared by every event. Each Send method clears and refills it, so its
    /// contents hold only until the next Send call.
    /// </summary>
    static Dictionary<string,object> customAnalyticsDictionary = new Dictionary<string, object>(100);

    static bool isInit = false;
    /// <summary>
    /// Which weapon types were equipped at the last level start. They are reset and set again on
    /// each start and reported again at level end.
    /// </summary>
    static bool handgun = false;
    static bool machine_gun = false;
    static bool shotgun = false;
    static bool grenade_launcher = false;

    static int buyCount = 0;

    /// <summary>
    /// Name of the last button passed to SendButtonEvent.
    /// </summary>
    public static string lastButton;

    /// <summary>
    /// Repeat calls do nothing. The event count starts again at zero each run, while PlayID carries
    /// on from the saved value.
    /// </summary>
    public static void Initialize(){
        if(isInit) return;

        isInit = true;
        if(Debug.isDebugBuild)
            Debug.Log("Init Analytics Controller");
        eventCount = 0;
        PlayID = PlayerPrefs.GetInt("SavedPlayID",0);
        CheckDay ();
        SessionStartEvent ();
    }

    /// <summary>
    /// Counts days in 24-hour steps from a stored reference time. For example, a saved time 2 days
    /// and 5 hours ago gives nDay 2: the reference moves to now, dayCount becomes the saved count
    /// (default 1) plus 2, and sessionCount resets to 1. Under a full day gives nDay 0, so dayCount
    /// is unchanged and sessionCount becomes the saved value plus one. On a first run both counts
    /// end at 1.
    /// </summary>
    static void CheckDay(){
        DateTime now = DateTime.Now;
        if (!PlayerPrefs.HasKey ("SavedDateTime")) {
            PlayerPrefs.SetString ("SavedDateTime", now.ToString());
        }

        string savedDateTime = PlayerPrefs.GetString ("SavedDateTime", now.ToString());
        // The value was written with now.ToString() and is read with DateTime.Parse; both use the
        // current culture.
        DateTime lastPlay = DateTime.Parse (savedDateTime);

        TimeSpan currentDuration = now - lastPlay;

        int nDay = currentDuration.Days;
        if (nDay >= 1) {
            PlayerPrefs.SetString("SavedDateTime",now.ToString());		
            dayCount = PlayerPrefs.GetInt("SavedDayCount",1);
            dayCount += nDay;
            sessionCount = 1;
            PlayerPrefs.SetInt("SavedDayCount",dayCount);
        } else {
            dayCount = PlayerPrefs.GetInt("SavedDayCount",1);
            sessionCount = PlayerPrefs.GetInt("SavedSessionCount",0);
            sessionCount++;
        }
        PlayerPrefs.SetInt("SavedSessionCount",sessionCount);
    }

    static GlobalAnalyticsData getGlobalParameter () {
        // Pre-increment, so the first event after Initialize carries eventCount 1.
        return new GlobalAnalyticsData (getLogTime (), ++eventCount, dayCount, sessionCount);
    }

    static void RefreshAnalyticsDictionary(){
        customAnalyticsDictionary.Clear ();

        GlobalAnalyticsData globalParam = getGlobalParameter ();
        // These lookups need PlayerData and UpgradeController to exist already; FrameworkInstaller
        // creates them before it calls Initialize.
        customAnalyticsDictionary.Add("possessedCoin",PlayerData.currentCoin.GetDecrypted());
        customAnalyticsDictionary.Add("UTC",getUTC());
        customAnalyticsDictionary.Add("logTime",globalParam.LogTime);
        customAnalyticsDictionary.Add ("eventCount", globalParam.EventCount);
        customAnalyticsDictionary.Add ("dayCount", globalParam.DayCount);
        customAnalyticsDictionary.Add ("sessionCount", globalParam.SessionCount);
        customAnalyticsDictionary.Add ("currentCharacter", PlayerData.GetCharacter(UIContext.Get<string>("costume")).name);
        customAnalyticsDictionary.Add ("currentHealth", UpgradeController.GetUpgradeData ("health").curLevelIndex);
        customAnalyticsDictionary.Add ("currentAttackPower", UpgradeController.GetUpgradeData ("power").curLevelIndex);
        customAnalyticsDictionary.Add ("currentSpecialCharge", UpgradeController.GetUpgradeData("special").curLevelIndex);
        customAnalyticsDictionary.Add("analyticsVersion",3);
    }

    /// <summary>
    /// In debug builds, logs every key and value and copies them to the AnalyticDebug panel when
    /// one exists. The event is sent in every build.
    /// </summary>
    static void SendCustomAnalyticsEvent (string eventName, Dictionary<string, object> eventData) {
        if (Debug.isDebugBuild) {			
            StringBuilder sb = new StringBuilder(500);
            sb.Append ("Analytics Event : " + eventName + "\n");
            foreach (KeyValuePair<string, object> pair in eventData) {
                sb.Append (pair.Key + " " + pair.Value + "\n");
            }
            Debug.LogWarning ("Analytics Debug Event \n" + sb.ToString ());
            if(AnalyticDebug.instance != null)
                AnalyticDebug.instance.SendData(sb.ToString());
        }
        TTAnalytics.SendCustomEvent (eventName, eventData);
    }

    static int getLogTime () {
        DateTime dt1970 = new DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);                
        // Whole seconds since the Unix epoch in UTC, truncated to int.
        return (int)(DateTime.UtcNow - dt1970).TotalSeconds;
    }

    static int getUTC(){
        // Takes only the hours part of the local offset: +5:30 gives 5 and -3:30 gives -3.
        return TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.UtcNow).Hours;
    }

    public static void SessionStartEvent () {
        if (!newSession) return;
        newSession = false;

        RefreshAnalyticsDictionary ();
        SendCustomAnalyticsEvent ("userIdentifier", customAnalyticsDictionary);
    }

    /// <summary>
    /// For a level ID X, the key ad_X is raised from 0 to 1 on the first start and never changes
    /// again. So isFirstPlay is true only on the first start of that level on this device.
    /// </summary>
    public static void SendStartLevelEvent (string levelID) {
        handgun= false;
        machine_gun= false;
        shotgun= false;
        grenade_launcher = false;

        int count = PlayerPrefs.GetInt("ad_" + levelID,0);
        isFirstPlay = (count == 0);


        if(isFirstPlay){
            count++;
            PlayerPrefs.SetInt("ad_" + levelID,count);
        }

        // With no weaponItems entry, all four flags stay false.
        if(UIContext.HasKey("weaponItems")){
            List<LoadoutItem> equippedWeapon = UIContext.Get<List<LoadoutItem>>("weaponItems");

            for (int i = 0; i < equippedWeapon.Count; i++)
            {
                // Weapon types not listed here leave every flag false.
                switch(equippedWeapon[i].weapon){
                    case WeaponType.GUN :
                        handgun = true;
                        break;
                    case WeaponType.UZI :
                        machine_gun = true;
                        break;
                    case WeaponType.SHOTGUN :
                        shotgun = true;
                        break;
                    case WeaponType.LAUNCHER :
                        grenade_launcher = true;
                        break;
                        
                }
            }
        }

        // PlayID rises and is saved on every level start. The matching end event reports this same
        // value.
        PlayID++;
        PlayerPrefs.SetInt("SavedPlayID",PlayID);
        RefreshAnalyticsDictionary ();        
        customAnalyticsDictionary.Add ("levelID", levelID);
        customAnalyticsDictionary.Add ("playID", PlayID);
        customAnalyticsDictionary.Add ("handgun", handgun);
        customAnalyticsDictionary.Add ("shotgun", shotgun);
        customAnalyticsDictionary.Add ("machine_gun", machine_gun);
        customAnalyticsDictionary.Add ("grenade_launcher", grenade_launcher);
        customAnalyticsDictionary.Add ("isFirstPlay", isFirstPlay);

        SendCustomAnalyticsEvent ("startPlay", customAnalyticsDictionary);
    }

    /// <summary>
    /// Sends the PlayID and flags from the latest SendStartLevelEvent, not values carried in
    /// endPlayData.
    /// </summary>
    public static void SendEndLevelEvent (EndPlayData endPlayData) {
        RefreshAnalyticsDictionary ();
        customAnalyticsDictionary.Add ("levelID", endPlayData.LevelID);
        customAnalyticsDictionary.Add ("playID", PlayID);
        customAnalyticsDictionary.Add ("endResult", endPlayData.EndResult.ToString());
        customAnalyticsDictionary.Add ("coin", endPlayData.CoinEarned);
        customAnalyticsDictionary.Add ("durationPlay", endPlayData.PlayDuration);
        customAnalyticsDictionary.Add ("starEarned", endPlayData.StarEarned);
        customAnalyticsDictionary.Add ("intelObtained", endPlayData.IntelObtained);
        customAnalyticsDictionary.Add ("reviveCount", endPlayData.ReviveCount);

        customAnalyticsDictionary.Add ("isFirstPlay", isFirstPlay);
        customAnalyticsDictionary.Add ("handgun", handgun);
        customAnalyticsDictionary.Add ("shotgun", shotgun);
        customAnalyticsDictionary.Add ("machine_gun", machine_gun);
        customAnalyticsDictionary.Add ("grenade_launcher", grenade_launcher);
        customAnalyticsDictionary.Add ("melriTecBooster", endPlayData.MelriTecCollected);
        SendCustomAnalyticsEvent ("endPlay", customAnalyticsDictionary);
    }

    public static void SendUpgradeEvent (UpgradeEventData upgradeData) {
        RefreshAnalyticsDictionary ();
        customAnalyticsDictionary.Add ("upgradeID", upgradeData.upgradeID);
        customAnalyticsDictionary.Add ("level", upgradeData.level);
        customAnalyticsDictionary.Add ("coinUsed", upgradeData.coinUsed);
        customAnalyticsDictionary.Add ("character", upgradeData.characterId);
        SendCustomAnalyticsEvent ("upgrade", customAnalyticsDictionary);
    }

    public static void SendButtonEvent (ButtonType btn) {
        RefreshAnalyticsDictionary ();
        customAnalyticsDictionary.Add ("button", btn.ToString());
        lastButton = btn.ToString();
        SendCustomAnalyticsEvent ("clickLog", customAnalyticsDictionary);
    }

    /// <summary>
    /// repeatBuyCount is added to a running total kept in PlayerPrefs. For example, a stored 2 plus
    /// 1 sends 3 and saves 3.
    /// </summary>
    public static void SendIAPEvent(string bundleId, int repeatBuyCount, string source, int coinEarned = 0){
        buyCount = PlayerPrefs.GetInt("repeatBuyCount",0);
        buyCount += repeatBuyCount;
        RefreshAnalyticsDictionary();
        customAnalyticsDictionary.Add("bundleID",bundleId);
        customAnalyticsDictionary.Add("coinEarned",coinEarned);
        customAnalyticsDictionary.Add("repeatBuyCount",buyCount);
        customAnalyticsDictionary.Add("source",source);
        PlayerPrefs.SetInt("repeatBuyCount",buyCount);
        SendCustomAnalyticsEvent("inAppPurchase",customAnalyticsDictionary);
    }

    public static void SendIncentAdsEvent(string source, string state){
        RefreshAnalyticsDictionary();
        customAnalyticsDictionary.Add ("source", source);
        customAnalyticsDictionary.Add ("state", state);
        SendCustomAnalyticsEvent ("incentAds",customAnalyticsDictionary);
    }

    /// <summary>
    /// Carries only the common fields. AdsController calls it when an interstitial closes.
    /// </summary>
    public static void SendInterstitialAdsEvent(){
        RefreshAnalyticsDictionary();
        SendCustomAnalyticsEvent ("forcedAds",customAnalyticsDictionary);
    }    
}
