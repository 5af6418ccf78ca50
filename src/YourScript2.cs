using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Same login, profile and leaderboard screen as YourScript, but it builds rows with
/// LeaderboardEntry2.
/// </summary>
public class YourScript2 : MonoBehaviour
{
    private PlayfabFacebook_Controller _PlayFabfb_controller;

    [Header("Login section screen objects")]

    // We only call these elements for displaying data inpormation in the scene
    // We don't make any call to the login section script 
    public Image profilePicture;
    public Text userName;
    public Text playerHighScore;
    public Text ButtonText;

    [Space(10)]
    [Header("Leaderboard section screen objects")]

    // This is the Frame used to display the leaderboards
    // Is disabled until after the user has logged in and enters
    // access the leaderboard panel
    [Space(40)]
    public GameObject leaderboardPanel;
    public Transform leaderboardEntryParent;
    public LeaderboardEntry2 _LeadEntry;

    private int entries = 0; // Track how many leaderboard entries have been returned, so we can offset the next batch correctly

    // This is the number of leaderboard entries we will return in each call
    [Space(10)]
    [Header("Leaderboard Components")]
    public int _resultsCount;
    public string LeaderBoardName; // The leaderboard we will interact with

    public InputField scoreField; // Window where you'll enter the lead score you want to save

    private bool canLoadMore = true;

    private int width = 100;
    private int height = 100;

    void Start()
    {
        // Grab reference to our controller
        _PlayFabfb_controller = PlayfabFacebook_Controller.SharedInstance;

        // The persistent controller may already hold a login from an earlier scene; the profile is
        // then loaded right away.
        if (_PlayFabfb_controller._IsLoginToFacebook)
        {
            AlreadyLogin();
        }
    }

    private void LateUpdate()
    {
        // Show the cached high score once there is one, so the cleared and fallback texts stay
        if (_PlayFabfb_controller.PlayerHighScore != null)
        {
            playerHighScore.text = _PlayFabfb_controller.PlayerHighScore;
        }
    }

    // Wait for the login, then show the user's profile
    void AlreadyLogin()
    {
        // Independent waits; each updates its part of the profile as soon as its value is ready.
        StartCoroutine(WaitingToGetPlayfabLogin());
        StartCoroutine(WaitToGetUserName());
        StartCoroutine(WaitToGetProfilePicture());
    }

    #region Login section

    // METHOD USED TO LOGIN OR LOGOUT OF FACEBOOK 
    public void OnLoginToFacebookClick()
    {
        // Check if we have the playfab id is setted in the editor
        if (string.IsNullOrEmpty(_PlayFabfb_controller.playFabTitleId))
        {
            Debug.LogError("PlayFab Title Id is null. put your ID in the inpector - PlayfabFacebookController");
            return;
        }

        // Check if we already have create a fb token, so we just desconnet from facebook
        if (_PlayFabfb_controller._IsLoginToFacebook)
        {
            // Put default data to the profile side
            profilePicture.sprite = null;
            // Reset the profile texts and hide the leaderboard first, then clear the controller's
            // state.
            userName.text = "Your not signed into Facebook";
            ButtonText.text = "Login to FB";
            playerHighScore.text = "";

            leaderboardPanel.SetActive(false);
            _PlayFabfb_controller.LogoutOfFacebook();
            return;
        }

        _PlayFabfb_controller.LoginToFacebook();
        // The login completes later; these coroutines pick up its results.
        AlreadyLogin();
    }

    IEnumerator WaitingToGetPlayfabLogin()
    {
        // No timeout: a failed PlayFab login leaves the button text and data untouched.
        yield return new WaitUntil(() => _PlayFabfb_controller._IsLoginToPlayfab == true);

        ButtonText.text = "Logout of FB";

        // Trigger to get user data results from playfab
        _PlayFabfb_controller._GetUserData();
    }

    IEnumerator WaitToGetPlayerData()
    {
        // A flag left true from an earlier load shows the old value immediately; LateUpdate
        // updates it once the cache changes.
        yield return new WaitUntil(() => _PlayFabfb_controller.GotPlayerDataComplete == true);
        try
        {
            // A null cache or a missing "Highscore" key throws and falls back to "no games
            // played".
            playerHighScore.text = _PlayFabfb_controller._UserDataResults.Data["Highscore"].Value;
        }
        catch (Exception)
        {
            playerHighScore.text = "no games played";
        }
    }

    IEnumerator WaitToGetUserName()
    {
        // Waits until the Facebook profile request has given a non-empty name.
        yield return new WaitUntil(() => string.IsNullOrEmpty(_PlayFabfb_controller.FacebookUserName) == false);

        userName.text = _PlayFabfb_controller.FacebookUserName;
    }

    IEnumerator WaitToGetProfilePicture()
    {
        yield return new WaitUntil(() => _PlayFabfb_controller.FacebookUserProfilePicture != null);

        profilePicture.sprite = _PlayFabfb_controller.FacebookUserProfilePicture;
    }

    #endregion

    #region leaderboard section

    // METHOD USED TO ENTER LEADERBOARD PANEL, IS THE FIRST STEP BEFORWE LOAD ALL INFOMARMATION
    public void onLeaderboardClick()
    {
        // Check FB connection 
        if (!_PlayFabfb_controller._IsLoginToFacebook)
        {
            // Nothing is loaded without a Facebook login.
            return;
        }

        // ================== We clear the current leaderboard. This is usually called when a new player logs in
        ClearLeaderboard();

        // Starts at position 0 once the old rows are gone.
        GetLeaderboard(LeaderBoardName, 0);
    }

    // METHOD USED TO GET LEADERBOARD ENTRIES 
    public void GetLeaderboard(string statisticName, int startPosition)
    {
        // _resultsCount sets the page size and startPosition the zero-based offset.
        _PlayFabfb_controller.GetLeaderboard(statisticName, _resultsCount, GetLeaderboardCallback, startPosition);
    }

    // METHOD USED TO GET THE LEADERBOARD RESULT REQUEST FORM PLAYFAB
    void GetLeaderboardCallback(GetLeaderboardResult obj)
    {
        // Active foreground in leader board for watch leaders results
        leaderboardPanel.SetActive(true);

        // If we have less than the max available results, then we cannot load any more. Some more results will also become available once the player sets a score
        if (obj.Leaderboard.Count < _resultsCount) 
        {
            // Fewer rows than the page size means this page is the last.
            canLoadMore = false; 
        }

        // Instantiate the obj that you want to create
        foreach (PlayerLeaderboardEntry entry in obj.Leaderboard)
        {
            // One LeaderboardEntry2 row per entry, created under leaderboardEntryParent.
            LeaderboardEntry2 leaderboardEntry = Instantiate(this._LeadEntry.gameObject, this.leaderboardEntryParent).GetComponent<LeaderboardEntry2>();

            // PlayFab positions are zero-based, so position 0 becomes rank 1.
            leaderboardEntry.SetUserRank(entry.Position + 1);
            leaderboardEntry.SetUserName(entry.Profile.DisplayName);
            leaderboardEntry.SetUserScore(entry.StatValue);


            // The row stays without a picture until its avatar download finishes.
            StartCoroutine(_PlayFabfb_controller.GetTextureFromGraphResult(entry.Profile.AvatarUrl, (Texture2D res) =>
            {
            leaderboardEntry.SetUserPicture(Sprite.Create(res, new Rect(0, 0, width, height), Vector2.zero));
            }));
            // Counts rows across all pages loaded.
            entries++;
        }
    }

    // METHOD USED TO CLEAR LEADERBOARD ENTRIES 
    void ClearLeaderboard()
    {
        // Destroy takes effect at the end of the frame, so the child count stays fixed and the
        // loop reaches every row.
        for(int i=0; i < leaderboardEntryParent.childCount; i++)
        {
            Destroy(leaderboardEntryParent.GetChild(i).gameObject);
        }
    }

    // METHOD USED TO SAVE SCORE IN LEAD BOARD 
    public void OnSaveScoreClick()
    {
        // Check FB connection 
        if (!_PlayFabfb_controller._IsLoginToFacebook)
        {
            return;
        }

        // Check if the field is empty or not a number
        if (scoreField.text == "" || !int.TryParse(scoreField.text, out int score))
        {
            // Empty, non-numeric or out-of-range input sends nothing.
            return;
        }

        // Get the number save in the star "scoreField" and save it in the leaderboard 
        // we call LeaderBoardName just because we only have one, we save the score here in this script
        _PlayFabfb_controller.UpdateStat(LeaderBoardName, score);

        // Update player name and record
        StartCoroutine(WaitToGetPlayerData());
    }

    #endregion
}
