/*
 * Shows a disclaimer panel and handles the storage permission flow on Android. A PlayerPrefs flag
 * records that the request has been made once. On later showings, a settings button can appear
 * that opens the app settings.
 */
using System.Collections;
using UnityEngine;

public class DisclaimerController : MonoBehaviour
{
	[SerializeField] private GameObject content;
	[SerializeField] private GameObject settings;

	public void Show()
	{
		StartCoroutine (ShowDisclaimer ());
	}

	IEnumerator ShowDisclaimer()
	{
		// The settings button appears only after an earlier request and when the rationale check
		// returns false.
		if (PlayerPrefs.GetInt("permission", 0) == 1 && !AndroidPermissionChecker.ShouldShowPermissionRationale("android.permission.WRITE_EXTERNAL_STORAGE"))
		{
			settings.SetActive (true);
		}

		yield return new WaitForSeconds (1f);

		content.SetActive (true);
	}

	public void Ok()
	{
		if (PlayerPrefs.GetInt ("permission", 0) != 1) {
			// Both permission callbacks are empty, so the result does not change what happens
			// next.
			AndroidPermissionsManager.RequestPermission (new string[] { "android.permission.WRITE_EXTERNAL_STORAGE" }, new AndroidPermissionCallback (grantedPermission => {
			}, deniedPermission => {
			}));
		}

		// The flag is set whether the request was granted or denied, so the next Ok does not ask
		// again.
		PlayerPrefs.SetInt ("permission", 1);

		content.SetActive (false);
	}

	void RequestPermission(AndroidPermission permission, System.Action callback = null) {
		UniAndroidPermission.RequestPremission(permission, ()=>{
			if (callback != null) callback();
		},
			()=>{
				if (callback != null) callback();
			});
	}

	public void Settings()
	{
		AndroidPermissionChecker.GoToSettings ();
	}
}
