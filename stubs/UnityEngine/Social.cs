// Stand-in for Unity's Social API (not the real engine): forwards every call to the active platform.
using System;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// This is null until a platform is assigned in this stub, so every call below throws;
        /// Unity starts with a built-in default platform.
        /// </summary>
        public static SocialPlatforms.ISocialPlatform Active { get; set; }

        public static SocialPlatforms.ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Active.ReportProgress(id, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string id, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
    }
}
