/*
 * Loads mission definitions from the missionData resource into static storage, both by id and as
 * an array in file order. The constructor must run before the static getters, which return null
 * until then. Each construction replaces both collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelMissionController
{
    private static Dictionary<string, IMission> missionData;
    private static IMission[] missionDataList;

    public LevelMissionController()
    {
        var dataText = Resources.Load<TextAsset>("missionData");
        JSONObject json = new JSONObject(dataText.text);
        missionDataList = new IMission[json.Count];
        missionData = new Dictionary<string, IMission>();
        for (int i = 0; i < json.Count; i++)
        {
            var data = json[i];
            var mission = new LevelMissionData(data);
            // A repeated id makes Add throw and stops construction partway.
            missionData.Add(data["id"].str, mission);
            missionDataList[i] = mission;
        }
    }

    public static IMission GetMissionData(string id)
    {
        try
        {
            // An unknown or null id throws here, as does a call made before any data was loaded.
            // The catch logs the failure and the method returns null.
            return missionData[id];
        }
        catch
        {
            Debug.Log("Mission Data Not Found");
        }

        return null;
    }

    public static IMission[] GetAllMissionData()
    {
        try
        {
            return missionDataList;
        }
        catch
        {
            Debug.Log("Mission Data Not Found");
        }

        return null;
    }
}
