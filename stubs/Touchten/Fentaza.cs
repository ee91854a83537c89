// Stand-in for the Touchten/Fentaza SDK's core, ads, analytics and support (Fentaza.Core,
// Fentaza.Ads, Fentaza.Analytics, Fentaza.Utilities): it records what the game asked for the tests to
// read. No ad is ready unless a test's own call makes one ready.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Core
{
    public static class TTCore
    {
        public static bool IsInitialized { get; private set; }
        static TTCore() => Engine.OnReset(() => IsInitialized = false);

        /// <summary>Initialises the SDK's modules; the callback gets success and an error text.</summary>
        public static void Init(Action<bool, string> onInitialized)
        {
            IsInitialized = true;
            onInitialized?.Invoke(true, null);
        }
    }
}

namespace Fentaza.Data { public static class TTData { } }
namespace Fentaza.Notification { public static class TTNotification { } }

namespace Fentaza.Ads
{
    public class AdsResult : EventArgs
    {
        public bool IsSuccess { get; set; }
        public Exception Error { get; set; }
    }

    public class AdUnit
    {
        bool ready;
        Exception playError;
        /// <summary>Every Show and Cache the game asked, for the tests to read.</summary>
        public int Shown { get; private set; }
        public int Cached { get; private set; }

        /// <summary>Stub-only: a test's own call makes an ad ready (or not); with an error, the ad
        /// then fails to play.</summary>
        public void SetReady(bool value, Exception playError = null) { ready = value; this.playError = playError; }
        internal void Reset() { ready = false; playError = null; Shown = Cached = 0; }

        protected bool IsReady => ready;

        /// <summary>Asks the network for an ad; none comes unless a test made one ready.</summary>
        public void Cache(EventHandler<AdsResult> onCached)
        {
            Cached++;
            onCached?.Invoke(this, new AdsResult { IsSuccess = ready, Error = ready ? null : new Exception("No fill") });
        }

        protected void Play(Action onClose, EventHandler<AdsResult> onResult)
        {
            Shown++;
            ready = false;
            onResult?.Invoke(this, new AdsResult { IsSuccess = playError == null, Error = playError });
            playError = null;
            onClose?.Invoke();
        }
    }

    public sealed class InterstitialUnit : AdUnit
    {
        public bool IsInterstitialReady => IsReady;
        public void Show(string placement, Action onClose) => Play(onClose, null);
    }

    public sealed class RewardedVideoUnit : AdUnit
    {
        public bool IsRewardedVideoReady => IsReady;
        public void Show(string placement, Action onClose, EventHandler<AdsResult> onResult) => Play(onClose, onResult);
    }

    public static class TTAds
    {
        public static readonly InterstitialUnit Interstitial = new InterstitialUnit();
        public static readonly RewardedVideoUnit RewardedVideo = new RewardedVideoUnit();
        static TTAds() => Engine.OnReset(() => { Interstitial.Reset(); RewardedVideo.Reset(); });
    }
}

namespace Fentaza.Analytics
{
    public static class TTAnalytics
    {
        /// <summary>Every event sent, with a copy of its data, for the tests to read.</summary>
        public static readonly List<(string name, Dictionary<string, object> data)> Sent = new List<(string, Dictionary<string, object>)>();
        static TTAnalytics() => Engine.OnReset(Sent.Clear);

        public static void SendCustomEvent(string eventName, Dictionary<string, object> eventData) =>
            Sent.Add((eventName, new Dictionary<string, object>(eventData)));
    }
}

namespace Fentaza.Utilities
{
    public static class UserSupport
    {
        public static int EmailsOpened { get; private set; }
        static UserSupport() => Engine.OnReset(() => EmailsOpened = 0);
        /// <summary>Opens the phone's mail app to the support address; here it is only counted.</summary>
        public static void SendSupportEmail() => EmailsOpened++;
    }
}
