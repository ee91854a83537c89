// Stand-in for the Touchten SDK's billing and local notifications (Touchten, Touchten.IAP,
// Touchten.NativeNotification). Billing answers as a store with no prices: a purchase fails and a
// restore finds nothing, unless a test's own call sets it. Notifications are recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Touchten
{
    public class TTError
    {
        public string Message { get; }
        public TTError(string message) { Message = message; }
        public override string ToString() => Message;
    }
}

namespace Touchten.IAP
{
    public class IAPPriceResult
    {
        public bool IsSuccess { get; internal set; }
        public string LocalPrice { get; internal set; }
        public TTError Error { get; internal set; }
    }

    public class IAPPurchaseResult
    {
        public bool IsSuccess { get; internal set; }
        public bool IsCancelled { get; internal set; }
        public string ProductId { get; internal set; }
        public TTError Error { get; internal set; }
        public override string ToString() => $"{ProductId}: success={IsSuccess} cancelled={IsCancelled}";
    }

    public class IAPRestoreResult
    {
        public bool IsSuccess { get; internal set; }
        public List<string> ItemIds { get; internal set; }
        public TTError Error { get; internal set; }
        public override string ToString() => $"success={IsSuccess} items={(ItemIds == null ? "none" : string.Join(",", ItemIds))}";
    }

    public static class TTIAP
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        static readonly HashSet<string> owned = new HashSet<string>();
        static string purchasable;
        static bool cancelNext;
        /// <summary>Every product the game asked to buy, for the tests to read.</summary>
        public static readonly List<string> PurchaseRequests = new List<string>();

        static TTIAP() => Engine.OnReset(() => { prices.Clear(); owned.Clear(); purchasable = null; cancelNext = false; PurchaseRequests.Clear(); });

        /// <summary>Stub-only: the store knows this product's price.</summary>
        public static void SetPrice(string productId, string price) => prices[productId] = price;
        /// <summary>Stub-only: the next purchase of this product goes through, and it is owned after.</summary>
        public static void AllowPurchase(string productId) => purchasable = productId;
        /// <summary>Stub-only: the player cancels the next purchase.</summary>
        public static void CancelNextPurchase() => cancelNext = true;
        /// <summary>Stub-only: the store account owns this product (a restore finds it).</summary>
        public static void SetOwned(string productId) => owned.Add(productId);

        public static void GetLocalizedPrice(string productId, Action<IAPPriceResult> callback) =>
            callback(prices.TryGetValue(productId, out var p)
                ? new IAPPriceResult { IsSuccess = true, LocalPrice = p }
                : new IAPPriceResult { IsSuccess = false, Error = new TTError("No price for " + productId) });

        public static void Purchase(string productId, Action<IAPPurchaseResult> callback)
        {
            PurchaseRequests.Add(productId);
            var r = new IAPPurchaseResult { ProductId = productId };
            if (cancelNext) { cancelNext = false; r.IsCancelled = true; r.Error = new TTError("Cancelled"); }
            else if (purchasable == productId) { purchasable = null; owned.Add(productId); r.IsSuccess = true; }
            else r.Error = new TTError("Billing unavailable");
            callback(r);
        }

        public static void RestorePurchase(Action<IAPRestoreResult> callback) =>
            callback(owned.Count > 0
                ? new IAPRestoreResult { IsSuccess = true, ItemIds = owned.ToList() }
                : new IAPRestoreResult { IsSuccess = false, ItemIds = null, Error = new TTError("Nothing to restore") });
    }
}

namespace Touchten.NativeNotification
{
    public interface INativeNotificationResult
    {
        int Id { get; }
        string Title { get; }
        string Body { get; }
        float DelaySeconds { get; }
    }

    public static class TTNativeNotification
    {
        class Notification : INativeNotificationResult
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string Body { get; set; }
            public float DelaySeconds { get; set; }
        }

        /// <summary>The notifications the phone has scheduled, for the tests to read.</summary>
        public static readonly List<INativeNotificationResult> Scheduled = new List<INativeNotificationResult>();
        public static int CancelCount { get; private set; }
        static TTNativeNotification() => Engine.OnReset(() => { Scheduled.Clear(); CancelCount = 0; });

        /// <summary>The notification module is ready once the SDK core has initialised.</summary>
        public static bool isInited => Fentaza.Core.TTCore.IsInitialized;

        public static INativeNotificationResult CreateNotification(int id, string title, string body, float delaySeconds) =>
            new Notification { Id = id, Title = title, Body = body, DelaySeconds = delaySeconds };

        public static void Dispatch(List<INativeNotificationResult> notifications)
        {
            foreach (var n in notifications) { Scheduled.RemoveAll(s => s.Id == n.Id); Scheduled.Add(n); }
        }

        public static void CancelAllScheduledNotification() { Scheduled.Clear(); CancelCount++; }
    }
}
