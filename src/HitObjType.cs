/*
 * Hit target kinds. Enemy aliases Human at 0, so Props is 1.
 */
using UnityEngine;

public enum HitObjType {
    Human,
    Enemy = Human,
    Props
}
