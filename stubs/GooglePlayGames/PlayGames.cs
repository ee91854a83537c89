// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): the platform keeps
// what it was configured and asked. The player is not signed in, and sign-in fails, unless a test's
// own call allows it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        static bool signInAllowed;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesClientConfiguration? Configuration { get; private set; }
        public static bool Activated => Social.Active == instance && instance != null;

        /// <summary>What the game reported, for the tests to read: achievement id and progress or steps.</summary>
        public readonly List<(string id, double progress)> Reported = new List<(string, double)>();
        public readonly List<(string id, int steps)> Incremented = new List<(string, int)>();
        public int AchievementsUIShown { get; private set; }

        static PlayGamesPlatform() => Engine.OnReset(() =>
        {
            instance = null; signInAllowed = false; Configuration = null; DebugLogEnabled = false; Social.Active = null;
        });

        /// <summary>Stub-only: a test's own call lets sign-in succeed.</summary>
        public static void AllowSignIn(bool allowed) => signInAllowed = allowed;

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Configuration = configuration; instance ??= new PlayGamesPlatform(); }
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }
        /// <summary>
        /// The callback runs at once, before Authenticate returns, with only the flag AllowSignIn
        /// set; the real platform answers later, after an actual sign-in attempt.
        /// </summary>
        public void Authenticate(Action<bool> callback) { authenticated = signInAllowed; callback?.Invoke(authenticated); }
        public void SignOut() => authenticated = false;

        /// <summary>
        /// Nothing is sent anywhere: the call is only recorded, even when no player is signed in,
        /// and the callback gets whether one is.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reported.Add((achievementID, progress));
            callback?.Invoke(authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Incremented.Add((achievementID, steps));
            callback?.Invoke(authenticated);
        }

        public void ShowAchievementsUI() { if (authenticated) AchievementsUIShown++; }
    }
}
