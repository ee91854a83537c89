/// <summary>
/// Callbacks for an ad unit that is already loaded or whose requests are blocked for a number of
/// seconds.
/// </summary>
public interface IZaprAdStatusListener {
	void onAdAlreadyLoaded (string adUnitId);
	void onAdRequestBlocked (int seconds, string adUnitId);
}
