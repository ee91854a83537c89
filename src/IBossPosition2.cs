/*
 * Supplies an array of boss position transforms and a separate ground transform.
 */
using UnityEngine;

public interface IBossPosition2 {
    BossPositionTransform[] GetPositionTransform ();
    BossPositionTransform GetGroundTransform ();
}
