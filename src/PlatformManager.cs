/*
 * Keeps a list of child platforms and creates, removes and duplicates them. CheckPlatforms
 * rebuilds the list from the hierarchy, and the other members expect the list to be non-null.
 */
using System.Collections.Generic;
using Solvorio.Physics;
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
    public List<PlatformData> platforms;

    public void CheckPlatforms()
    {
        platforms = new List<PlatformData>(GetComponentsInChildren<PlatformData>());
    }

    public int count
    {
        get { return platforms.Count; }
    }

    public PlatformData CreatePlatform(PlatformSprite spr)
    {
        GameObject obj;
        string name = "Tes";
        // The name suffix is the current list size, so after a removal two platforms can end up
        // with the same name.
        int count = platforms.Count;
        obj = new GameObject(name + count);

        PlatformData data = obj.AddComponent<PlatformData>();
        data.Init(spr);
        platforms.Add(data);
        obj.transform.SetParent(transform); 

        obj.layer = LayerMask.NameToLayer("Passthrough");
        data.platform.activeType = PlatformActivationType.ACTIVATE_ON_START;

        return data;
    }

    public void RemovePlatform(int index)
    {
        PlatformData pd = platforms[index];
        platforms.Remove(pd);
        DestroyImmediate(pd.gameObject);
    }

    public void Duplicate(int index)
    {
        PlatformData pd = platforms[index];
        // The clone keeps the source's world position but gets identity rotation, and it is then
        // parented and added to the list.
        GameObject go = Instantiate(pd.gameObject, pd.transform.position, Quaternion.identity);
        go.transform.SetParent(transform);
        platforms.Add(go.GetComponent<PlatformData>());
    }
}
