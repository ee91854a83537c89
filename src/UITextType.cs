/*
 * Keys for UI text, grouped by comments into main menu, settings, campaign, character selection,
 * mission, result and alert entries, with values assigned implicitly in order.
 */
using UnityEngine;

public enum UITextType {
	//Main
	Start,
	/// <summary>
	/// Start is 0 and each following member adds one, so Character is 1; inserting a member shifts
	/// every value after it.
	/// </summary>
	Character,
	Shop,
	GooglePlay,
	Achievement,
	Quit,
    AreYouSure,
    Yes,
    No,
    En,
    Id,
    Settings,
    Music,
    SoundFX,
    Language,
    Credits,
    SignIn,
    RestorePurchase,
    Coin,
    //Campaign
    Select,
    //Character Selection
    Buy,
    Back,
    //Mission
    Mission,
    LockedMission,
    UnlockedAfter,
    BuyPremium,
    WatchAds,
    About30Minutes,
    CompleteMission,
    Collect3Intels,
    FinishMissionUnder,
    Objectives,
    //Result
    Next,
    Retry,
    CoinX2,

    MissionReview,
    MissionReviewTime,
    MissionReviewIntel,
    MissionReviewCoin,
    Result,

    //alert
    Warning,
    Confirm,
    OK,
    Cancel,

    RestoreFailed,
    FailedLoginGPGS,
    TimeReduced30Minutes,
    AlertYouGot,
    AlertCoins,
    VideoNotFound,
    LevelUnlocked,
    WatchAdsToGetItem,
    Skip,
    Rating,
    Review,
    ReviewText,
    Sure,
    NotNow,
    ReviewYes,
    ReviewNo,
    NotEnoughCoin,

    /// <summary>
    /// The keys from normal to jason keep their lowercase names, so ToString returns lowercase text
    /// for them.
    /// </summary>
    normal,
    casual,
    fighter,
    formal,
    biker,
    classic,
    jason,

    RateUs,
    Disclaimer,
    DisclaimerText,
    Purchased,
    RestoreSuccess,

    PremiumInvitation,
    PremiumInvitationText,

    Selected,

    Resume,
    TryToRestore,
    Announcement,
    Visit,
    Later,
    Premium,

    /// <summary>
    /// PremiumWarning is the last member, so members appended after it leave all earlier values
    /// unchanged.
    /// </summary>
    PremiumWarning
}
