/*
 * Counts the intel collected during a mission and exposes that count together with the mission's
 * target time in minutes.
 */
using UnityEngine;

public class MissionData : MonoBehaviour
{
    [Tooltip("In Minute"), SerializeField] private int targetTime;
    [SerializeField] private int collectibledIntel;

    private void OnEnable()
    {
        // Subscribed only while enabled, so pickups count only then and a disabled object leaves
        // no handler behind. Counting starts from the serialized value.
        BasePickable.collectibleE += GainCollectible;
    }

    private void OnDisable()
    {
        BasePickable.collectibleE -= GainCollectible;
    }

    void GainCollectible()
    {
        collectibledIntel += 1;
    }

    public int TargetTime
    {
        get { return targetTime; }
    }

    public int GainnedIntel
    {
        get { return collectibledIntel; }
    }
}
