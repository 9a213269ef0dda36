// Plain stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms. The player is never
// signed in: localUser.authenticated is false, ReportScore calls back false, ShowLeaderboardUI logs
// "[Social] ShowLeaderboardUI".
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;
        }

        static readonly LocalUser sLocalUser = new LocalUser();
        public static ILocalUser localUser => sLocalUser;
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[Social] ReportScore " + score + " " + board);
            callback?.Invoke(false);
        }
        public static void ShowLeaderboardUI() => Debug.Log("[Social] ShowLeaderboardUI");
    }
}
