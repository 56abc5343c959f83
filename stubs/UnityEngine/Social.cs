// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (the Unity engine isn't here): the local user of this machine signs in; reported scores are kept.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public class LocalUser : ILocalUser
    {
        public string userName { get; set; } = Environment.UserName;
        public bool authenticated { get; set; }
        public bool canSignIn { get; set; } = true;

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = canSignIn;
            if (callback != null) callback(authenticated, authenticated ? "" : "Authentication failed");
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser user = new LocalUser();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return user; } }

        public static void SignOut() { user.authenticated = false; }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            long best;
            if (ok && (!scores.TryGetValue(board, out best) || score > best)) scores[board] = score;
            if (callback != null) callback(ok);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            double old;
            if (ok && (!achievements.TryGetValue(achievementID, out old) || progress > old)) achievements[achievementID] = progress;
            if (callback != null) callback(ok);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var s in scores) Console.WriteLine("leaderboard " + s.Key + ": " + user.userName + " " + s.Value);
        }

        internal static void Reset()
        {
            user = new LocalUser();
            scores.Clear();
            achievements.Clear();
        }
    }
}
