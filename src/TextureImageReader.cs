/*
 * On Start, finds the scene's AdsImageAssets and swaps this SpriteRenderer's sprite for the one
 * matching its sponsor, type and image id. The current sprite stays when there is no manager or no
 * match.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class TextureImageReader : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    public SponsorID SponsorID;
    public SponsorAdsType SponsorType;
    public string ImageID;
    /// <summary>
    /// Static, so it is shared by every reader, and each reader's Start overwrites it.
    /// </summary>
    static AdsImageAssets adsAsset;
    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        adsAsset = FindObjectOfType<AdsImageAssets>();
        if(adsAsset != null)ChangeSprite();
    }
    void ChangeSprite()
    {
        if (adsAsset == null)
        {
            return;
        }
        Sprite sp = adsAsset.GetSponsorImage(SponsorID, SponsorType, ImageID);
        if (sp != null)
        {
            spriteRenderer.sprite = sp;
        }
    }
}
