/*
 * Turns the sprites loaded from the sponsor bundle into Sponsor records and answers sprite lookups
 * for the image reader components. InitSponsorList reads each sprite's name to get its ad type,
 * sponsor and image id, fills SponsorList, then sets the static isInitialized flag and
 * announcement link. GetSponsorImage returns the first record matching all three keys.
 * GetLoadingImage cycles through the loading-type sprites using a static counter that every
 * instance shares.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class Sponsor
{
    public SponsorID SponsorName;
    public SponsorAdsType SponsorType;
    public string ImageID;
    public Sprite SponsorImage;

    public Sponsor(SponsorID name, SponsorAdsType type, string ID, Sprite image)
    {
        SponsorName = name;
        SponsorType = type;
        ImageID = ID;
        SponsorImage = image;
    }
}

public sealed class AdsImageAssets : MonoBehaviour
{
    public List<Sponsor> SponsorList = new List<Sponsor>();
    public static string announcementURL;
    public static bool isInitialized = false;
    static int loadingQueue;
    public void InitSponsorList(Sprite[] spriteCollection, string announcementURL)
    {
        foreach(Sprite sprite in spriteCollection)
        {
            // A name "A_B_C" gives type A, sponsor B and image id C; a part that matches no enum
            // member makes Enum.Parse throw, and a name with fewer than three parts throws on the
            // index.
            string[] sptName = Regex.Split(sprite.name, "_");
            Sponsor sp = new Sponsor(
                (SponsorID)Enum.Parse(typeof(SponsorID), sptName[1]),
                (SponsorAdsType)Enum.Parse(typeof(SponsorAdsType), sptName[0]),
                sptName[2],
                sprite
                );

            SponsorList.Add(sp);
        }

        isInitialized = true;
        AdsImageAssets.announcementURL = announcementURL;
    }

    public Sprite GetSponsorImage(SponsorID sponsorID, SponsorAdsType type, string imageID)
    {
        // Find returns the first match or null, so the caller gets null when no sprite has this
        // exact sponsor, type and id.
        Sponsor sp = SponsorList.Find(x => x.SponsorName == sponsorID && x.SponsorType == type && x.ImageID == imageID);
        if (sp != null)
        {
            return sp.SponsorImage;
        }
        return null;
    }

    public Sprite GetLoadingImage()
    {
        List<Sponsor> sp = SponsorList.FindAll(x => x.SponsorType == SponsorAdsType.loading);
        // The counter is advanced before it is used. With three loading sprites, calls return
        // indices 1, 2, 0, 1 and so on; with one sprite they always return 0. With none, Count - 1
        // is -1, so the counter resets to 0 and the method returns null.
        loadingQueue++;
        if (loadingQueue > sp.Count - 1)
        {
            loadingQueue = 0;
        }
        
        if (sp != null && sp.Count > 0)
        {
            return sp[loadingQueue].SponsorImage;
        }
        return null;
    }
}
