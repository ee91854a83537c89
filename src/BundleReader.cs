/*
 * Base for components that show sponsor content. The static isCloudSponsorActive flag is set once
 * an active AdsImageAssets object is found. When it is set, Start calls the overridable
 * GetCloudTexture, which does nothing here.
 */
using UnityEngine;

public class BundleReader : MonoBehaviour
{
    public string SponsorID;
    public int ImageID;
    static bool isCloudSponsorActive;
    protected virtual void Awake()
    {
        if (!isCloudSponsorActive)
        {
            AdsImageAssets aia = FindObjectOfType<AdsImageAssets>();
            if (aia != null)
            {
                isCloudSponsorActive = aia.gameObject.activeSelf;
            }
        }
    }

    void Start()
    {
        if (isCloudSponsorActive) { GetCloudTexture(); }
    }

    private void GameEventsManager_OnAssetBundledCompleted(bool isComplete)
    {
        isCloudSponsorActive = true;
        GetCloudTexture();
    }

    protected virtual void GetCloudTexture()
    {

    }
}
