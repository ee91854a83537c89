/*
 * Button handler that passes a skip request to the dialog controller singleton.
 */
using UnityEngine;

public class ButtonSkip : MonoBehaviour {

    public void Skip()
    {
        DialogController.Instance.SkipDialog();
    }
}
