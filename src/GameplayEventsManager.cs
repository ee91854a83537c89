/*
 * A static event hub in which gameplay, UI, ad and purchase code call a raise method, and that
 * method invokes the matching static event only if something has subscribed. Without subscribers
 * the call does nothing. Payloads are nothing, an int, a bool, a weapon type with an amount,
 * dialog data, or callbacks for ad and purchase results. Because every event is static, a handler
 * stays on its invocation list until it is removed with -=, whatever happens to the object that
 * added it.
 */
using UnityEngine;
using System;
using Solvorio.Gameplay;

/// <summary>
/// Every member is static, so callers use the class name and never need an instance.
/// </summary>
public class GameplayEventsManager
{
    //player events
    public delegate void SingleEvent();

    public static event SingleEvent OnPlayerRemoveWeaponE;
    public static void OnPlayerRemoveWeapon() {
        // The null check skips raising when the list is empty, since invoking a null event throws
        // NullReferenceException. Handlers run synchronously, in the order they were added, before
        // this method returns.
        if (OnPlayerRemoveWeaponE != null) OnPlayerRemoveWeaponE();
    }
    public static event SingleEvent OnPlayerSwitchWeaponE;
    public static void OnPlayerSwitchWeapon() {
        if (OnPlayerSwitchWeaponE != null) OnPlayerSwitchWeaponE();
    }
    //ammo, or if mielle the durability
    public delegate void PlayerModifyWeapon(WeaponType weaponType, int ammo);
    public static event PlayerModifyWeapon OnPlayerModifyWeaponE;
    /// <summary>
    /// No range check is done: handlers get the int as passed, including zero or negative values.
    /// </summary>
    public static void OnPlayerModifyWeapon(WeaponType weaponType, int ammo) {
        if (OnPlayerModifyWeaponE != null) OnPlayerModifyWeaponE(weaponType, ammo);
    }
    public static event SingleEvent OnPlayerNoWeaponE;
    public static void OnPlayerNoWeapon() {
        if (OnPlayerNoWeaponE != null) OnPlayerNoWeaponE();
    }
    public static event SingleEvent OnPlayerFirstWeaponE;
    public static void OnPlayerFirstWeapon() {
        if (OnPlayerFirstWeaponE != null) OnPlayerFirstWeaponE();
    }

    /// <summary>
    /// Shared by any event whose only payload is one int, such as the weapon count.
    /// </summary>
    public delegate void SingleInt(int value);

    public static event SingleInt OnPlayerWeaponCountChangedE;
    public static void OnPlayerWeaponCountChanged(int value)
    {
        if (OnPlayerWeaponCountChangedE != null) OnPlayerWeaponCountChangedE(value);
    }
    public static event SingleEvent OnEnemyDeadE;
    public static void OnEnemyDead() {
        if (OnEnemyDeadE != null) OnEnemyDeadE();
    }

    public static event SingleEvent OnPauseE;
    public static void OnPause() {
        if (OnPauseE != null) OnPauseE();
    }
    public delegate void SingleBool(bool value);
    public static event SingleBool OnSetActivePauseE;
    /// <summary>
    /// The bool is forwarded unchanged, so one event serves both true and false.
    /// </summary>
    public static void OnSetActivePause(bool isActive) {
        if (OnSetActivePauseE != null) OnSetActivePauseE(isActive);
    }

    public static event SingleEvent OnFinishE;
    public static void OnFinish() {
        if (OnFinishE != null) OnFinishE();
    }
    public static event SingleBool OnSetActiveFinishE;
    public static void OnSetActiveFinish(bool isActive) {
        if (OnSetActiveFinishE != null) OnSetActiveFinishE(isActive);
    }

    public static event SingleEvent OnZeroHealthE;
    public static void OnZeroHealth() {
        if (OnZeroHealthE != null) OnZeroHealthE();
    }

    public static event SingleEvent OnStartBeginE;
    public static void OnStartBegin() {
        if (OnStartBeginE != null) OnStartBeginE();
    }
    public static event SingleEvent OnStartEndE;
    public static void OnStartEnd() {
        if (OnStartEndE != null) OnStartEndE();
    }

    public static event SingleEvent OnDeadE;
    public static void OnDead() {
        if (OnDeadE != null) OnDeadE();
    }
    public static event SingleBool OnSetActiveDeadE;
    public static void OnSetActiveDead(bool isActive) {
        if (OnSetActiveDeadE != null) OnSetActiveDeadE(isActive);
    }
    public static event SingleEvent OnReviveE;
    public static void OnRevive() {
        if (OnReviveE != null) OnReviveE();
    }

    public static event SingleEvent OnBossDeadE;
    public static void OnBossDead()
    {
        if (OnBossDeadE != null) OnBossDeadE();
    }

    //UI

    public static void HandleUIEvent(UIEvents uiEvents) {
        // Pause and Resume both raise OnPause, so handlers see the same call for either and must
        // track paused state themselves. Revive raises OnRevive, and any other UIEvents value is
        // ignored without error.
        switch (uiEvents) {
            case UIEvents.Pause:
            case UIEvents.Resume:
                GameplayEventsManager.OnPause();
                break;
            case UIEvents.Revive:
                GameplayEventsManager.OnRevive();
                break;
        }
    }


    //event
    public static event SingleEvent OnShowDialogE;
    public static void OnShowDialog() {
        if (OnShowDialogE != null) OnShowDialogE();
    }
    public static event SingleEvent OnHideDialogE;
    public static void OnHideDialog() {
        if (OnHideDialogE != null) OnHideDialogE();
    }

    public delegate void SingleDialogData(DialogData value);
    public static event SingleDialogData OnNewDialogE;
    /// <summary>
    /// The DialogData reference goes to handlers as is, and null is not rejected.
    /// </summary>
    public static void OnNewDialog(DialogData value) {
        if (OnNewDialogE != null) OnNewDialogE(value);
    }

    public static event SingleEvent OnBossE;
    public static void OnBoss() {
        if (OnBossE != null) OnBossE();
    }

    public static event SingleEvent OnShowGoReminderE;
    public static void OnShowGoReminder() {
        if (OnShowGoReminderE != null) OnShowGoReminderE();
    }
    public static event SingleEvent OnHideGoReminderE;
    public static void OnHideGoReminder() {
        if (OnHideGoReminderE != null) OnHideGoReminderE();
    }

    public static event SingleEvent OnEnterBattleArenaE;
    public static void OnEnterBattleArena() {
        if (OnEnterBattleArenaE != null) OnEnterBattleArenaE();
    }
    public static event SingleEvent OnExitBattleArenaE;
    public static void OnExitBattleArena() {
        if (OnExitBattleArenaE != null) OnExitBattleArenaE();
    }

    public static event SingleEvent OnSecretAreaE;
    public static void OnSecretArea() {
        if (OnSecretAreaE != null) OnSecretAreaE();
    }

    public static event SingleEvent OnCheckpointE;
    public static void OnCheckpoint() {
        if (OnCheckpointE != null) OnCheckpointE();
    }

    public delegate void TwoCallBack(Action<bool> callBack, Action onClose);
    public static event TwoCallBack showRewardVidE;
    /// <summary>
    /// If nobody subscribed, neither callBack nor onClose is ever invoked, so a caller waiting on
    /// either gets no answer. When onClose is left at its default, handlers receive null and must
    /// check it before calling.
    /// </summary>
    public static void ShowRewardVid(Action<bool> callBack, Action onClose = null)
    {
        if (showRewardVidE != null) showRewardVidE(callBack, onClose);
    }

    public delegate void SingleCallBack(Action<bool> callBack);
    public static event SingleCallBack showInterstitialE;
    /// <summary>
    /// The argument named onClose is passed as the handler's Action&lt;bool&gt; callBack. It may be
    /// null, and with no subscriber it is never called.
    /// </summary>
    public static void ShowInterstitial(Action<bool> onClose = null)
    {
        if (showInterstitialE != null) showInterstitialE(onClose);
    }

    public delegate void Purchase(string id, Action<PurchaseStat> result);
    public static event Purchase purchaseE;
    /// <summary>
    /// The id and result callback go straight to subscribers. With none, result is never called, so
    /// the caller receives no PurchaseStat at all.
    /// </summary>
    public static void OnPurchase(string id, Action<PurchaseStat> result)
    {
        if (purchaseE != null) purchaseE(id, result);
    }

}
