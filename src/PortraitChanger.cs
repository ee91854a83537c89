/*
 * Sets an Image sprite from a PortraitAsset, looked up by the string stored in UIContext under a
 * configured key. It always refreshes when enabled. With autoChange it also refreshes on each
 * change of that key until disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortraitChanger : MonoBehaviour {
	[SerializeField]private PortraitAsset data;
	[SerializeField]private Image target;
	[SerializeField]private string key;
    [SerializeField]
    private bool autoChange;

    void OnEnable()
    {
        // Registration depends on autoChange, but Change runs on every enable either way.
        if(autoChange)
        UIContext.Register(key, OnChange);
        Change();
    }
    void OnDisable()
    {
        if(autoChange)
        UIContext.UnRegister(key, OnChange);
    }
    void OnChange(object arg)
    {
        Change();
    }

    void Change()
    {
        // When no entry matches the key, GetSprite returns null and the image sprite becomes null.
        target.sprite = data.GetSprite(UIContext.Get<string>(key));
    }
}
