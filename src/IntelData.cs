/*
 * Component whose Start and Update bodies are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class IntelData : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
