// Stand-in for Google Play Games for Unity, a sign-in and leaderboard service: the player of this device signs in,
// each leaderboard keeps each player's best score for the life of the process, and its screens are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        const string Player = "Player of this device";
        static PlayGamesPlatform instance;
        readonly Dictionary<string, Dictionary<string, long>> leaderboards = new Dictionary<string, Dictionary<string, long>>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds at once with no prompt, where the real plugin can fail or be
            // cancelled.
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!authenticated)
            {
                callback(false);
                return;
            }
            // Any board id is accepted and created on its first score, where the real service
            // rejects ids not set up for the game.
            if (!leaderboards.ContainsKey(board))
            {
                leaderboards[board] = new Dictionary<string, long>();
            }
            var scores = leaderboards[board];
            scores[Player] = Math.Max(score, scores.TryGetValue(Player, out var best) ? best : long.MinValue);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games leaderboards:");
            foreach (var board in leaderboards)
            {
                Debug.Log("  " + board.Key);
                int rank = 1;
                foreach (var score in board.Value.OrderByDescending(s => s.Value))
                {
                    Debug.Log("    " + rank++ + ". " + score.Key + " " + score.Value);
                }
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games achievements: none unlocked");
        }
    }
}
