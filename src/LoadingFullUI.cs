/*
 * Full-screen loading overlay driven by UIEvent's start and finish loading events. It plays enter
 * and exit animator triggers around the base show and close. It also swaps in a promotion banner
 * from AdsImageAssets each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingFullUI : BaseLoading
{
	private const string startLoading = "loadingEnter";
	private const string finishLoading = "loadingExit";

	[SerializeField]private Image promotionBanner;
	private AdsImageAssets imageAsset;

	void Awake()
	{
		imageAsset = FindObjectOfType<AdsImageAssets>();
	}

	void OnEnable ()
	{
		// The handlers are attached only while the object is enabled, and OnDisable removes the
		// same ones.
		UIEvent.startLoadingE += ShowLoading;
		UIEvent.finishLoadingE += CloseLoading;
	}

	void OnDisable ()
	{
		UIEvent.startLoadingE -= ShowLoading;
		UIEvent.finishLoadingE -= CloseLoading;
	}

    protected override void CloseLoading(System.Action callBack)
    {
       // The exit trigger is set before the base close stores the callback.
       anim.SetTrigger(finishLoading);

	   base.CloseLoading(callBack);
    }

	protected override void ShowLoading(System.Action callBack)
	{
		SwitchPromotion();
		anim.SetTrigger (startLoading);

		base.ShowLoading (callBack);
	}

	void SwitchPromotion()
	{
		// If Awake found no AdsImageAssets, this retries the lookup. It leaves the banner
		// unchanged on this showing, and a later showing uses the found asset.
		if (imageAsset == null) {
			imageAsset = FindObjectOfType<AdsImageAssets> ();
		} else {
			promotionBanner.sprite = imageAsset.GetLoadingImage ();
		}
	}

	public delegate void OnAnimationFinishedHandler();
}
