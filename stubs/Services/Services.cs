// Service stand-ins for the ad, billing, native, analytics (MT) and share (NCUtils) SDKs. Each action
// logs through Debug.Log ("[Ads] ...", "[Billing] ...", "[Native] ...", "[MT] ...", "[Share] ...");
// queries (BannerVisible, IsOwned, GetPrice) answer without logging. Nothing is ever paid or rewarded
// unless a test sets it (RewardVideoReady / RewardVideoRewards, Billing.CompletePurchase);
// Player.Resetting puts every state back to these defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Services
{
    public static class Ads
    {
        static Ads() { Player.Resetting += () => { BannerVisible = sRemoved = RewardVideoReady = RewardVideoRewards = false; }; }

        public static bool BannerVisible { get; private set; }
        public static bool RewardVideoReady { get; set; }
        public static bool RewardVideoRewards { get; set; }

        // Set by the game from its own save; a removed banner is never shown.
        public static bool Removed
        {
            get => sRemoved;
            set { sRemoved = value; Debug.Log("[Ads] removed " + value); if (value) BannerVisible = false; }
        }
        static bool sRemoved;

        public static void ShowBanner(string position)
        {
            Debug.Log("[Ads] show banner " + position + (Removed ? " (ads removed: not shown)" : ""));
            if (!Removed) BannerVisible = true;
        }

        public static void HideBanner()
        {
            Debug.Log("[Ads] hide banner");
            BannerVisible = false;
        }

        public static void PlayRewardVideo(string key, Action<string, bool> onClosed)
        {
            bool rewarded = RewardVideoReady && RewardVideoRewards;
            Debug.Log("[Ads] reward video '" + key + "' " + (RewardVideoReady ? "played, rewarded " + rewarded : "not ready"));
            onClosed?.Invoke(key, rewarded);
        }
    }

    public static class Billing
    {
        static readonly Dictionary<string, Action<string>> sPending = new Dictionary<string, Action<string>>();
        static readonly List<string> sOwned = new List<string>();

        static Billing() { Player.Resetting += () => { sPending.Clear(); sOwned.Clear(); }; }

        public static void Purchase(string iapId, Action<string> onPurchased)
        {
            Debug.Log("[Billing] purchase " + iapId);
            sPending[iapId] = onPurchased;
        }

        // Only tests call this: the store answers the pending purchase.
        public static void CompletePurchase(string iapId)
        {
            Debug.Log("[Billing] purchase completed " + iapId);
            if (!sOwned.Contains(iapId)) sOwned.Add(iapId);
            if (sPending.Remove(iapId, out var onPurchased)) onPurchased?.Invoke(iapId);
        }

        public static bool IsOwned(string iapId) => sOwned.Contains(iapId);

        public static void Restore(Action<string> onRestored)
        {
            Debug.Log("[Billing] restore (" + sOwned.Count + " owned)");
            foreach (var id in sOwned.ToArray()) onRestored?.Invoke(id);
        }

        // No store data: the game falls back to its own price.
        public static string GetPrice(string iapId) => null;
    }

    public static class Native
    {
        public static void CallAction(int action, string arg) => Debug.Log("[Native] action " + action + " '" + arg + "'");
    }
}

// The analytics SDK as the game names it.
public static class MT
{
    public enum ADS_FAILED { None, UserCancel }

    public static void Track(string eventName, params object[] args)
        => Debug.Log("[MT] " + eventName + string.Concat((args ?? new object[0]).Select(a => " " + Format(a))));

    public static void TrackADS(int action, int source, ADS_FAILED failed)
        => Track("ads", action, source, failed);

    public static void TrackJigaswADS(int action, int source, string key, ADS_FAILED failed)
        => Track("jigsawAds", action, source, key, failed);

    static string Format(object a) => a is string s ? "'" + s + "'" : Convert.ToString(a, CultureInfo.InvariantCulture);
}

// The share SDK as the game names it.
public static class NCUtils
{
    public static void ShareMore(string text, string url, string imagePath)
        => Debug.Log("[Share] '" + text + "' " + url + " " + imagePath);
}
