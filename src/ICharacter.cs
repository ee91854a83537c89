/// <summary>
/// A character with id, name, skin, lock state, per-id upgrade lookup and purchase.
/// </summary>
public interface ICharacter {
	string id { get; }
	string name { get; }
	string skinName { get; }
	bool isLocked { get; }
	CharacterUpgrade curLevelUpgrade (string id);
	void Buy ();
}
