// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service: its login dialog signs in the Facebook
// account of this device, whose name the start sets in FB.DeviceAccount; with none set, the dialog is cancelled.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET
    }

    public interface ILoginResult
    {
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // Stand-in only: the Facebook account on this device
        public static string DeviceAccount;
        // Each account name has its own stable user id, by the order it first signed in
        static readonly List<string> accounts = new List<string>();
        static string userName;

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!string.IsNullOrEmpty(DeviceAccount))
            {
                if (!accounts.Contains(DeviceAccount))
                {
                    accounts.Add(DeviceAccount);
                }
                string id = (1000000 + accounts.IndexOf(DeviceAccount)).ToString();
                userName = DeviceAccount;
                AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "EAAB" + id };
            }
            callback(new Result());
        }

        // The Graph API answers "/me" with the user's id and name
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (IsLoggedIn && query == "/me")
            {
                result.ResultDictionary = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", userName } };
            }
            callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            userName = null;
        }
    }
}
