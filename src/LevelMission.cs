/*
 * Serializable mission record with an id, an unlock time, an intel target and a time target.
 */
using UnityEngine;

[System.Serializable]
public class LevelMission
{
    public string id;
    public float unlockTime;
    public int targetIntel;
    public float targetTime;
}
