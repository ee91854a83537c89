/// <summary>
/// Says whether a sub-item refers to a clip or an item.
/// </summary>
public enum AudioSubItemType {
	Clip,
	Item
}
