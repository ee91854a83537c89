/*
 * Component with an empty Start method and no other behaviour.
 */
using Touchten.NativeNotification;
using UnityEngine;

public class GameSettings : MonoBehaviour
{

    private void Start()
    {
        
    }
}
