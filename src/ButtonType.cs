/*
 * Five button kinds: start, main and top-bar shop, character, achievement.
 */
using UnityEngine;

public enum ButtonType {
	START,
	SHOP_MAIN,
    SHOP_TOP_BAR,
	CHARACTER,
	ACHIEVEMENT
}
