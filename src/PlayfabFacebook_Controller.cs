using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;

/// <summary>
/// Single instance that survives scene loads. It logs the player into Facebook, then into PlayFab
/// with the Facebook token, and caches the profile and high score for the UI scripts.
/// </summary>
public class PlayfabFacebook_Controller : MonoBehaviour
{
    public static PlayfabFacebook_Controller SharedInstance { get; private set; }

    // PlayFabUserId is set from a success callback of our login call. This is our unique user ID
    public string PlayFabUserId { get; private set; }
    public bool _IsLoginToPlayfab { get; private set; }

    // After the player login into facebook, we set the access token
    public bool _IsLoginToFacebook { get; private set; }
    public string FacebookUserId { get; private set; }
    // after the player login to facebook we get the profile image
    public Sprite FacebookUserProfilePicture { get; private set; }
    // After the player log in to facebook we get the username
    public string FacebookUserName { get; private set; }

    // These values are used to set the desired size of our profile picture (you'll want to use the same size for your character images)
    private const int PictureWidth = 100;
    private const int PictureHeight = 100;

    // We will need to keep a reference to the FB UserFacebook informaton after login for storing profile information
    private Dictionary<string, object> FBUserInfo = null;

    // Property that is set when PlayFab returns with the UserDataResults
    public GetUserDataResult _UserDataResults = null;

    // Check wether we have gotten data from the user yet, or we have gotten the callback from PlayFab indicating that the user doesn't have any data
    public bool GotPlayerDataComplete { get; private set; }

    // Keeping our PlayerHighScore value cached locally
    private string playerHighScore = null;
    public string PlayerHighScore { get { return playerHighScore; } set { playerHighScore = value; } }

    [Header("PlayFab Info")]
    // Your ID application on playfabe
    [Tooltip("ID of your application on PlayFab")]
    public string playFabTitleId = "";

    // Add in the permission you want 
    private string[] _permissions = new string[] { "public_profile", "email" };

    // Checking current instance 
    void Awake()
    {
        // The first instance becomes SharedInstance; later copies destroy themselves so that only
        // one controller exists.
        if (SharedInstance == null)
        {
            SharedInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
     
    void Start()
    {
        // Every PlayFab call needs the title id, taken from the Inspector field; the UI scripts
        // refuse to log in while it is empty.
        PlayFabSettings.TitleId = playFabTitleId;
    }

    // Login to facebook with our permissions, then keep the user's information
    public void LoginToFacebook()
    {
        FB.LogInWithReadPermissions(_permissions, (ILoginResult result) =>
        {
            // The login callback also runs on cancel or error, so the profile request is sent only
            // when a session exists.
            if (FB.IsLoggedIn)
            {
                FB.API("/me", HttpMethod.GET, GetFacebookUserInfo);
            }
        });
    }

    void GetFacebookUserInfo(IGraphResult result)
    {
        // The dictionary is copied from the result. The "id" and "name" keys must be present, or
        // the lookups below throw.
        FBUserInfo = new Dictionary<string, object>(result.ResultDictionary);
        FacebookUserId = FBUserInfo["id"].ToString();
        FacebookUserName = FBUserInfo["name"].ToString();
        // The picture downloads in the background and SetupUserInformation does not wait for it,
        // so FacebookUserProfilePicture stays null until the download ends.
        StartCoroutine(GetTextureFromGraphResult(PictureUrl(FacebookUserId), (Texture2D texture) =>
        {
            // The 100 by 100 rect matches the size asked for in PictureUrl; a smaller texture
            // would not fit the rect.
            FacebookUserProfilePicture = Sprite.Create(texture, new Rect(0, 0, PictureWidth, PictureHeight), Vector2.zero);
        }));
        SetupUserInformation();
    }

    string PictureUrl(string id)
    {
        // Asks the Graph API for a square picture sized by the two constants, for example height
        // 100 and width 100.
        return "https://graph.facebook.com/" + id + "/picture?type=square&height=" + PictureHeight + "&width=" + PictureWidth;
    }

    // Logout of facebook and forget what we keep of this session
    public void LogoutOfFacebook()
    {
        // Clears every cached value so that the UI coroutines wait again and the next login starts
        // from nothing.
        FB.LogOut();
        _IsLoginToFacebook = false;
        _IsLoginToPlayfab = false;
        PlayFabUserId = null;
        FacebookUserId = null;
        FacebookUserName = null;
        FacebookUserProfilePicture = null;
        FBUserInfo = null;
        _UserDataResults = null;
        GotPlayerDataComplete = false;
        PlayerHighScore = null;
    }

    void SetupUserInformation()
    {
        // The UI scripts treat this flag as "logged in", so it is set before the PlayFab login,
        // which finishes later.
        _IsLoginToFacebook = true;

        // after entering fb credentials we atuo login to playfab 
        LoginToPlayfab();
    }

    /// <summary>
    /// Downloads an image and hands the texture to the callback once the request ends; it is also
    /// used for leaderboard avatars.
    /// </summary>
    public IEnumerator GetTextureFromGraphResult(string url, System.Action<Texture2D> callback)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            callback(www.texture);
        }
    }

    void LoginToPlayfab()
    {
        // Logs into PlayFab at most once per session; LogoutOfFacebook clears the flag.
        if (_IsLoginToPlayfab)
        {
            return;
        }

        // Uses the current Facebook access token; CreateAccount makes a new PlayFab account on the
        // first login.
        LoginWithFacebookRequest request = new LoginWithFacebookRequest()
        {
            // Send this token to PlayFab with the title ID - this will create a new account 
            // or log in to an existing account in our PlayFab system
            TitleId = PlayFabSettings.TitleId,
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            CreateAccount = true
        };

        // get acces to the callback, so when we login to our facbook account, have our access to playfab servers
        // and we can do whatever we want, like intializing high score or saving data, etc 
        PlayFabClientAPI.LoginWithFacebook(request, PlayFabLoginSuccessCallback, PlayFabErrorCallback);
    }

    #region PlayFabLoginSuccessCallback

    // We provide this as the success callback for all login requests. Either they can link a device, 
    // or they will just get logged in.
    // When we get a sucessfully login, the result will return a information
    void PlayFabLoginSuccessCallback(LoginResult result)
    {
        // The flag comes first because UpdatePlayFabDisplayUserName returns early without it.
        _IsLoginToPlayfab = true;

        // Get our unique PlayFab asigned id and save it, it will identiy the user in our database
        // Now we can make calls to our server using any of our static API methods that dont require us to be logged in
        PlayFabUserId = result.PlayFabId;

        // =================================
        // Call this update user, add a temporary name to new players
        UpdatePlayFabDisplayUserName();
    }
    #endregion

    // We provide this to handle failed calls to PlayFab
    void PlayFabErrorCallback(PlayFabError error)
    {
        // One line for the message, then one line per error detail with its values joined by " |
        // ".
        string message = string.Format("PlayFabErrorCallback {0}\r\n", error.ErrorMessage);
        if (error.ErrorDetails != null)
        {
            foreach (var kvp in error.ErrorDetails)
            {
                message += string.Format("{0} => {1}\r\n", kvp.Key, string.Join(" | ", kvp.Value.ToArray()));
            }
        }
        Debug.LogError(message);
    }

    // FOR CALLING LEADERBOARD
    public void GetLeaderboard(string statisticName, int maxResultsCount, System.Action<GetLeaderboardResult> successCallback, int startPosition = 0)
    {
        // Without a PlayFab login no request is sent and successCallback is never called.
        if (!_IsLoginToPlayfab)
        {
            return;
        }

        // The profile constraints ask for the display name and avatar url that the leaderboard
        // rows read.
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest
        {
            StatisticName = statisticName,
            MaxResultsCount = maxResultsCount,
            StartPosition = startPosition,
            ProfileConstraints = new PlayerProfileViewConstraints()
            {
                ShowAvatarUrl = true,
                ShowDisplayName = true
            }
        }, successCallback, PlayFabErrorCallback); 
    }

    void UpdatePlayFabDisplayUserName()
    {
        if (!_IsLoginToPlayfab)
        {
            return;
        }

        // The display name is the Facebook name cut to 25 characters.
        var request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = checkNameLenght()
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, null, PlayFabErrorCallback);

        // Points the PlayFab avatar at the Facebook picture so that other players' leaderboard
        // rows can load it.
        SetNewPlayerData(FacebookUserId);
    }

    // FOR LOGIN PANEL CALLING AT SUCESS PLAYFAB CALLBACK

    // Get the name of our current facebook user
    string checkNameLenght()
    {
        string names = "";
        // FacebookUserName must not be null. A 30 character name keeps its first 25 characters;
        // shorter names pass unchanged.
        if (FacebookUserName.Length > 25)
        {
            names = FacebookUserName.Substring(0, 25);
        }
        else
        {
            names = FacebookUserName;
        }

        return names;
    } 

    // FOR UPDATE LEAD INFORMATION
    public void UpdateStat(string statisticName, int value, System.Action<UpdatePlayerStatisticsResult> successCallback = null)
    {
        if (!_IsLoginToPlayfab)
        {
            return;
        }

        var request = new UpdatePlayerStatisticsRequest();
        request.Statistics = new List<StatisticUpdate> {
            new StatisticUpdate {
                StatisticName = statisticName,
                Value = value
            }
        };

        // Appended to the caller's delegate, so the high score is saved after the caller's
        // callback, and also when none was given.
        successCallback += (UpdatePlayerStatisticsResult result) =>
        {
            _SavePlayerHighScore(value);
        };

        PlayFabClientAPI.UpdatePlayerStatistics(request, successCallback, PlayFabErrorCallback);
    }

    // Saves the score as the player's high score when it is not lower than the cached one,
    // then gets the most up to date user data again
    public void _SavePlayerHighScore(int score)
    {
        // Before trying to update the value, we have to grab original value and check to see if it's higher
        int highest;
        // No cached data, no "Highscore" key or a value that is not a number all make the new
        // score count as the highest, so it gets written.
        try
        {
            highest = int.Parse(_UserDataResults.Data["Highscore"].Value);
        }
        catch (System.Exception)
        {
            highest = score;
        }

        // is the value the player currently on is the highest between all the rest, we post it to the server database
        if (score >= highest)
        {
            // An equal score is written again as well.
            highest = score;

            // Writes the new high score, then reloads user data so the cached values match the
            // server.
            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest()
            {
                Data = new Dictionary<string, string>() { { "Highscore", highest.ToString() } }
            },
                (result) =>
                { _GetUserData(); },
                PlayFabErrorCallback);
        }
    }

    // After updating the data on the server, we want to get the most up to date info.
    // Keep in mind, the "Highscore" value will likely be outdated if you update the statistic then call this right away.
    public void _GetUserData()
    {
        // Null keys ask for every user data key.
        PlayFabClientAPI.GetUserData(new GetUserDataRequest()
        {
            PlayFabId = PlayFabUserId,
            Keys = null
        }
        // OnResults/Error are passed in as closures
        , result => {
            // When Data is null, the cache and GotPlayerDataComplete stay as they were.
            if (result.Data != null)
            {
                _UserDataResults = result; // We save this result to be cached

                // Keeping our PlayerHighScore value cached locally
                PlayerHighScore = _UserDataResults.Data["Highscore"].Value;
                GotPlayerDataComplete = true;
            }
        }, 
        error => {
            // A failed load still counts as complete, so coroutines waiting on the flag go on and
            // show the fallback text.
            _UserDataResults = null;
            GotPlayerDataComplete = true;
            });
        }

    /// <summary>
    /// Sets the PlayFab avatar url to the Facebook picture of this id; success is not handled and
    /// errors are only logged.
    /// </summary>
    public void SetNewPlayerData(string facebookUserId)
    {
        // Get the url of the facebook profile picture and update our current playfab server to display this 
        // new url. and gets the image 
        string url = PictureUrl(facebookUserId);

        var request = new UpdateAvatarUrlRequest
        {
            ImageUrl = url
        };
        PlayFabClientAPI.UpdateAvatarUrl(request, null, PlayFabErrorCallback);
    }
}
