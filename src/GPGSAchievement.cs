/*
 * Opens the achievements view through GPGSController's shared instance, passing a null callback.
 */
using UnityEngine;

public class GPGSAchievement : MonoBehaviour
{
    public void ShowAchievement()
    {
        GPGSController.Instance.ShowGPGSAchievement(null);        
    }
}
