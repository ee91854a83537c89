/*
 * An upgrade with progress, level, price and lock state; RefreshData takes a character ID.
 */
using UnityEngine;

public interface IUpgrade {
	string id { get; }
	string name { get; }
	int curProgress { get; }
	float maxProgress { get; }
	float progressLimit { get; }
	float curLevel { get; }
    int curLevelIndex { get; }
	int price { get; }
	bool isLocked { get; }
	void BuyUpgrade ();
	void RefreshData (string characterId);
}
