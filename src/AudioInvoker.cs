/*
 * Exposes PlayAudio so a sound name set in the inspector can be played on request.
 */
using UnityEngine;

public class AudioInvoker : MonoBehaviour
{
    [SerializeField] private string audioName;

    public void PlayAudio()
    {
        AudioController.Play(audioName);
    }
}
