using UnityEngine;

/// <summary>
/// Supplies the Transform that a boss uses for grabbing.
/// </summary>
public interface IBossGrab {
    Transform GetGrabTransform();
}
