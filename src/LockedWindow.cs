/*
 * Dialog for a level that stays locked for a waiting time. Opening it starts a countdown from
 * PlayerData.waitTimeLeft. The countdown runs as a UniRx micro-coroutine and writes the remaining
 * time into a text field each frame. The player can unlock at once by buying premium, or cut the
 * wait by 30 minutes with a rewarded video. Running out of time, buying premium, or an unlock
 * clears the wait in PlayerData and resets countDown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class LockedWindow : BaseUIDialogWindow
{
	[SerializeField] Text timeText;
	[SerializeField] Text levelName;

    private bool countDown;
    private float timeCount;

    public override void Show()
    {
        // The title joins the localized mission label with the level name stored in UIContext
        // under "levelSelect".
        levelName.text = UITextController.Instance.GetText(UITextType.Mission) + UIContext.Get<string>("levelSelect");
        // The countDown flag stops a reopened window from starting a second timer coroutine on top
        // of the running one; an unlock clears it, so a later lock starts its own timer.
        if (!countDown)
        {
            countDown = true;
            StartTimer();
        }
        base.Show();
    }

    private void OnDestroy()
    {
        countDown = false;
    }

    private void StartTimer()
    {
        // The timer starts from the stored remaining wait. A value of zero or less unlocks at once
        // without starting the coroutine.
        timeCount = PlayerData.waitTimeLeft;
        if (timeCount > 0)
            MainThreadDispatcher.StartUpdateMicroCoroutine(TimerCount());
        else
            UnlockLevel();
    }

    public void BuyPremium()
    {
        UIEvent.ShowSimpleLoading();
        // The loading overlay closes after every result. Only a successful purchase grants
        // premium, unlocks the level and closes this window.
        GameplayEventsManager.OnPurchase("premium", (PurchaseStat result) =>
        {
            if (result == PurchaseStat.Success)
            {
                PlayerData.BuyPremium();
                UnlockLevel();
                Close();
            }
            UIEvent.CloseSimpleLoading();
        });
    }

    public void WatchAds()
    {
        UIEvent.ShowSimpleLoading();
        GameplayEventsManager.ShowRewardVid((bool res) =>
        {
            if (res)
            {
                AnalyticsController.SendIncentAdsEvent("SHORTEN_LOCKED_LEVEL", "COMPLETE");
                // 30 * 60 is 1800 seconds, taken from both the running count and the stored wait.
                // For example, 2700 s left becomes 900 s. If the count drops to zero or below, the
                // loop ends on its next check and unlocks.
                timeCount -= 30 * 60;
                PlayerData.ReduceWaitTime(30 * 60f);
                UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.TimeReduced30Minutes));
            }
            else
                UIEvent.CloseSimpleLoading();
        },
                                                 () =>
                                                 {
                                                     UIEvent.CloseSimpleLoading();
                                                 });
    }

    private void UnlockLevel()
    {
        timeText.text = UITextController.Instance.GetText(UITextType.LevelUnlocked);
        // Finishing the wait in PlayerData keeps the level unlocked when the window is reopened.
        PlayerData.FinishWaitTime();
        countDown = false;
    }

    IEnumerator TimerCount()
    {
        // The loop ends when time runs out or when OnDestroy or an unlock clears countDown.
        while (timeCount > 0 && countDown)
        {
            timeCount -= Time.deltaTime;
            TimeSpan t = TimeSpan.FromSeconds(timeCount);
            // Each part is padded to two digits. For example, 5025 seconds is shown as 01:23:45.
            timeText.text = string.Format("{0}:{1}:{2}", t.Hours.ToString("D2"), t.Minutes.ToString("D2"), t.Seconds.ToString("D2"));
            yield return null;
        }

        // This runs only when the time ran out. A loop stopped by a cleared countDown leaves the
        // text as it is.
        if (timeCount <= 0)
        {
            UnlockLevel();
            timeText.text = UITextController.Instance.GetText(UITextType.LevelUnlocked);
        }
    }
}
