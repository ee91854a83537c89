/// <summary>
/// Names Android API level 23 as one integer constant.
/// </summary>
public static class AndroidAPILevel {
	public const int ANDROID_M = 23;
}
