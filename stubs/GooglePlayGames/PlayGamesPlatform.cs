// Stand-in for Google Play Games (not the real SDK): signs in a local player and keeps reports in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public PlayGamesLocalUser User = new PlayGamesLocalUser();
        public Dictionary<string, double> Progress = new Dictionary<string, double>();
        public Dictionary<string, long> Scores = new Dictionary<string, long>();

        public ILocalUser localUser => User;

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public void SignOut()
        {
            User.authenticated = false;
            Debug.Log("Play Games: signed out");
        }

        /// <summary>
        /// Reports succeed at once in this stub, as in ReportScore: the value is only stored and
        /// the callback gets true, while Play Games sends it to its servers.
        /// </summary>
        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Progress[id] = progress;
            Debug.Log("Play Games: achievement " + id + " progress " + progress);
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Debug.Log("Play Games: score " + score + " sent to " + board);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games: showing leaderboards");
        }

        public void ShowLeaderboardUI(string boardId)
        {
            Debug.Log("Play Games: showing leaderboard " + boardId);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; set; }
        public string userName { get; set; } = "Player";
        public Texture2D image { get; set; } = new Texture2D(1, 1);

        /// <summary>
        /// Sign-in always succeeds here, with no account behind it.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Play Games: signed in as " + userName);
            callback(true);
        }
    }
}
