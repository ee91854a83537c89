/*
 * Drives a sign-in toggle: on enable it shows the current authentication state, and ToggleLogin
 * signs out when authenticated or signs in otherwise, showing a loading overlay until the callback
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGSConnect : MonoBehaviour {

    [SerializeField]
    private Image targetGraphic;
    [SerializeField]
    private Sprite on;
    [SerializeField]
    private Sprite off;
    [SerializeField]
    private Text connectText;

	private void OnEnable () {
        ToggleImage(GPGSController.IsAuthenticated);
    }
	

    public void ToggleLogin()
    {
        Debug.Log("Login GPGS");
        // The overlay opened here is closed inside each callback, on success and failure alike.
        UIEvent.ShowSimpleLoading();
        if (GPGSController.IsAuthenticated)
        {
            GPGSController.Instance.LogOutGPGS((isSuccess) => {
            if(isSuccess)
                ToggleImage(false);
            else
                    UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.FailedLoginGPGS));
            UIEvent.CloseSimpleLoading();
            });
        }
        else
        {
            GPGSController.Instance.LoginGPGS((isSuccess) => { 
            if(isSuccess)
                ToggleImage(true);
            else 
                UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.FailedLoginGPGS));
            UIEvent.CloseSimpleLoading();    
            });
            
        }
    }

    protected void ToggleImage(bool isActive)
    {
        targetGraphic.sprite = isActive ? on : off;
        // Signed in shows the on sprite fully opaque with 'Sign Out'; signed out dims to 0.75
        // alpha with 'Sign In'; the text field is optional.
        targetGraphic.color = new Color(1f, 1f, 1f, isActive ? 1f : 0.75f);
        if(connectText != null) connectText.text = isActive ? "Sign Out" : "Sign In";
    }
}
