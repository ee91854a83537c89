/*
 * Shop kinds: COIN, SOLVORIO and PREMIUM, valued 0 to 2.
 */
using UnityEngine;

public enum ShopType {
    COIN,
    SOLVORIO,
    PREMIUM
}
