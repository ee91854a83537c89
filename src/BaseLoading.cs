/*
 * Base for loading overlays that open and close as dialog windows and keep a callback for each
 * transition. The back button is disabled while the overlay is shown. Closing turns it back on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseLoading : BaseUIDialogWindow
{
	[SerializeField] protected Animator anim;

	protected Action loadingCallback;

	void Start()
	{
		// Marking the parent persistent keeps the whole overlay alive across scene loads, so it
		// can cover a level change.
		DontDestroyOnLoad(transform.parent.gameObject);
	}

	protected virtual void CloseLoading(Action callBack)
	{
	    Close();

	    // The callback is stored after Close, so it replaces any earlier callback that has not run
	    // yet.
	    loadingCallback = callBack;
	}

	protected virtual void ShowLoading(Action callBack) 
	{
		UIController.enableBackButton = false;
	    Show();

	    loadingCallback = callBack;
	}

	void CallBack()
	{
		if (loadingCallback != null) loadingCallback();
		// Clearing it after the call makes each stored callback run at most once.
		loadingCallback = null;
	}

    public override void Show()
    {
        if (anim != null)
			anim.enabled = true;
        base.Show();
    }

    public override void Close()
    {
        UIController.enableBackButton = true;
        base.Close();
    }

	void StartLoadingFinish() {
		CallBack ();
	}

	void ExitLoadingFinish()
	{
		CallBack ();
		if (anim != null)
			anim.enabled = false;
		Close ();
	}
}
