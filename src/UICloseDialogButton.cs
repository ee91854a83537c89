/*
 * Closes the dialog window whose index is set in targetWindow through UIController.
 */
using UnityEngine;

public class UICloseDialogButton : MonoBehaviour
{
    [SerializeField]
    [UIAtributte]
    private int targetWindow;

    public void CloseWindow()
    {
        UIController.CloseWindow(targetWindow);
    }
}
