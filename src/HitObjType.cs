using UnityEngine;

public enum HitObjType {
    Human,
    Props
}
