/// <summary>
/// Seven achievement ID string constants. Because they are const fields, their values are compiled
/// into each caller, so changing one requires rebuilding those callers.
/// </summary>
public static class GPGSIds {
	public const string achievement_git_gud = "ACHIEVEMENT_ID_GIT_GUD";
	public const string achievement_hug_me_if_you_can = "ACHIEVEMENT_ID_HUG_ME_IF_YOU_CAN";
	public const string achievement_but_wait_theres_more = "ACHIEVEMENT_ID_BUT_WAIT_THERES_MORE";
	public const string achievement_whoseyourdeddy = "ACHIEVEMENT_ID_WHOSEYOURDEDDY";
	public const string achievement_gg_ez = "ACHIEVEMENT_ID_GG_EZ";
	public const string achievement_try_hard = "ACHIEVEMENT_ID_TRY_HARD";
	public const string achievement_noob_detected = "ACHIEVEMENT_ID_NOOB_DETECTED";
}
