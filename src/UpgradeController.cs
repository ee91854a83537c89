/*
 * Loads the upgradeData JSON from Resources and indexes each entry both by id and by file order.
 * Both stores are static, so each construction replaces them for every caller.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class UpgradeController
{
    static Dictionary<string, IUpgrade> upgradeData;
    static IUpgrade[] upgradeDataList;
    public UpgradeController()
    {
        TextAsset dataText = Resources.Load<TextAsset>("upgradeData");
        
        JSONObject json = new JSONObject(dataText.text, -2, false, false);
        upgradeDataList = new IUpgrade[json.Count];
        upgradeData = new Dictionary<string, IUpgrade>();

        for (int i = 0; i < json.Count; i++)
        {
            JSONObject data = json[i];

            UpgradeData upgrade = new UpgradeData(data);

            // A repeated id makes Add throw, aborting the load.
            upgradeData.Add(upgrade.id, upgrade);

            upgradeDataList[i] = upgrade;
        }
    }

    public static IUpgrade GetUpgradeData(string id)
    {
        // Returns null for an unknown id, or when the dictionary is still null because no instance
        // has been constructed.
        try
        {
            return upgradeData[id];
        }
        catch
        {
            Debug.Log("Upgrade Data Not Found");
        }

        return null;
    }

    public static IUpgrade[] GetAllUpgradeData()
    {
        try
        {
            return upgradeDataList;
        }
        catch
        {
            Debug.Log("Upgrade Data Not Found");
        }

        return null;
    }
}
