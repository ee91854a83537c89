using UnityEngine;

/// <summary>
/// Sits on the main camera. Tells whether the camera is held on a battle arena, and where a
/// world position falls across the screen.
/// </summary>
public class MainCameraController : MonoBehaviour
{
    public static MainCameraController Instance { get; private set; }

    /// <summary>
    /// True while the camera is locked on a battle arena.
    /// </summary>
    public bool isOnBattleArena;

    private Camera cam;

    private void Awake()
    {
        Instance = this;
        cam = GetComponent<Camera>();
    }

    /// <summary>
    /// The viewport fraction of a world x: 0 at the screen's left edge, 1 at its right.
    /// </summary>
    public float GetScreenPositionX(float worldX)
    {
        float halfWidth = cam.orthographicSize * cam.pixelWidth / cam.pixelHeight;
        return (worldX - cam.transform.position.x + halfWidth) / (2 * halfWidth);
    }
}
