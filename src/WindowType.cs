/// <summary>
/// The numbers of the windows that UIController opens by number.
/// </summary>
public enum WindowType
{
	SHOP_PREMIUM
}
