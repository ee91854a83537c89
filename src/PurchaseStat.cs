/// <summary>
/// Purchase outcome: success at value 0 (the default), canceled or failed.
/// </summary>
public enum PurchaseStat
{
	Success,
	Canceled,
	Failed
}
