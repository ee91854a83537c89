/*
 * Reports the configured button type to analytics whenever Send is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEventAnalytic : MonoBehaviour
{

    [SerializeField] private ButtonType btn;
    public void Send()
    {
        AnalyticsController.SendButtonEvent(btn);
    }
}
