// Stand-in for the PlayFab SDK, a game's server: an in-memory one for the life of the process, with the client
// calls the game makes. Callbacks are answered at once; a call before login answers through the error callback.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }

    public static class PlayFabClientAPI
    {
        class Player
        {
            public string Id, Token, DisplayName, AvatarUrl;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public Dictionary<string, string> Data = new Dictionary<string, string>();
        }

        static readonly List<Player> players = new List<Player>();
        static Player caller;

        // Answers the error callback when the call has failed
        static bool Failed(bool failed, string message, Action<PlayFabError> error)
        {
            if (failed)
            {
                error?.Invoke(new PlayFabError { ErrorMessage = message });
            }
            return failed;
        }

        static bool NotLoggedIn(Action<PlayFabError> error)
        {
            return Failed(caller == null, "Must be logged in to call this method", error);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> success, Action<PlayFabError> error)
        {
            // Players are matched by the token string alone, with no check against Facebook and no
            // use of the request's TitleId, unlike the real service.
            var player = players.FirstOrDefault(p => p.Token == request.AccessToken);
            if (Failed(string.IsNullOrEmpty(request.AccessToken), "Invalid Facebook access token", error)
                || Failed(player == null && !request.CreateAccount, "User not found", error))
            {
                return;
            }
            if (player == null)
            {
                player = new Player { Id = (players.Count + 1).ToString("X16"), Token = request.AccessToken };
                players.Add(player);
            }
            caller = player;
            success?.Invoke(new LoginResult { PlayFabId = player.Id });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> success, Action<PlayFabError> error)
        {
            // Only the 3 to 25 length is checked. A name another player already holds is accepted
            // here, where PlayFab refuses it as not available.
            if (NotLoggedIn(error) || Failed(request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25, "Invalid display name", error))
            {
                return;
            }
            caller.DisplayName = request.DisplayName;
            success?.Invoke(new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName });
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> success, Action<PlayFabError> error)
        {
            if (NotLoggedIn(error))
            {
                return;
            }
            caller.AvatarUrl = request.ImageUrl;
            success?.Invoke(new EmptyResponse());
        }

        // Keeps the last value posted
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> success, Action<PlayFabError> error)
        {
            if (NotLoggedIn(error))
            {
                return;
            }
            foreach (var statistic in request.Statistics)
            {
                caller.Statistics[statistic.StatisticName] = statistic.Value;
            }
            success?.Invoke(new UpdatePlayerStatisticsResult());
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> success, Action<PlayFabError> error)
        {
            if (NotLoggedIn(error))
            {
                return;
            }
            foreach (var pair in request.Data)
            {
                caller.Data[pair.Key] = pair.Value;
            }
            success?.Invoke(new UpdateUserDataResult());
        }

        // Data is null for a player who has none
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> success, Action<PlayFabError> error)
        {
            if (NotLoggedIn(error))
            {
                return;
            }
            var player = players.FirstOrDefault(p => p.Id == (request.PlayFabId ?? caller.Id));
            if (Failed(player == null, "User not found", error))
            {
                return;
            }
            var data = player.Data.Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value });
            success?.Invoke(new GetUserDataResult { Data = data.Count == 0 ? null : data });
        }

        // The players who have the statistic, highest first
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> success, Action<PlayFabError> error)
        {
            if (NotLoggedIn(error))
            {
                return;
            }
            // Nothing here bounds MaxResultsCount, while PlayFab caps it at 100. Players tied on a
            // value keep the order in which they were created.
            var ranked = players.Where(p => p.Statistics.ContainsKey(request.StatisticName)).OrderByDescending(p => p.Statistics[request.StatisticName]).ToList();
            var show = request.ProfileConstraints ?? new PlayerProfileViewConstraints();
            var result = new GetLeaderboardResult { Leaderboard = new List<PlayerLeaderboardEntry>() };
            for (int i = request.StartPosition; i < ranked.Count && result.Leaderboard.Count < request.MaxResultsCount; i++)
            {
                result.Leaderboard.Add(new PlayerLeaderboardEntry
                {
                    Position = i,
                    StatValue = ranked[i].Statistics[request.StatisticName],
                    Profile = new PlayerProfileModel
                    {
                        DisplayName = show.ShowDisplayName ? ranked[i].DisplayName : null,
                        AvatarUrl = show.ShowAvatarUrl ? ranked[i].AvatarUrl : null
                    }
                });
            }
            success?.Invoke(result);
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithFacebookRequest
    {
        public string TitleId;
        public string AccessToken;
        public bool CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class UpdateAvatarUrlRequest
    {
        public string ImageUrl;
    }

    public class EmptyResponse
    {
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class GetUserDataRequest
    {
        public string PlayFabId;
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowAvatarUrl;
        public bool ShowDisplayName;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int MaxResultsCount;
        public int StartPosition;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
        public string AvatarUrl;
    }

    public class PlayerLeaderboardEntry
    {
        public int Position;
        public int StatValue;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }
}
