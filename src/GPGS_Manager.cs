/*
 * Sets up Google Play Games as the Social platform, then uses it to show the leaderboard and
 * achievement screens and to post scores. Start calls Activated, which configures, activates and
 * signs in only once per run because the static isActivated flag guards it. Showing the
 * leaderboard signs the player in first if needed. Posting a score happens only when the player is
 * already signed in.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;



public class GPGS_Manager : MonoBehaviour
{


    /// <summary>
    /// Leaderboard ID that postScoreToLeaderBoard passes to Social.ReportScore.
    /// </summary>
    private string LeaderBoardID = "YOUR_LEADERBOARD_ID";
    public static bool isActivated = false;
    public static GPGS_Manager _instance;
    private void Awake()
    {
        
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        Activated();
    }

    public static void Activated()
    {
        if(!isActivated)
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
            isActivated = true;
            // The sign-in result is ignored here, so a failed sign-in leaves
            // Social.localUser.authenticated false.
            Social.localUser.Authenticate((bool success) => { });
        }
    }
    public void OnShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();

        }
        else
        {
            // Signs in again and opens the leaderboard only if that works; if sign-in fails,
            // nothing is shown.
            Social.localUser.Authenticate((bool Success) =>
            {
                if(Success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }
    public void OnshowAchievementUI()
    {
        Social.Active.ShowAchievementsUI();
    }
    public void postScoreToLeaderBoard(int score)
    {
        // If the player is not signed in, the score is dropped and nothing is logged.
        if(Social.localUser.authenticated)
        {
            Social.ReportScore(score, LeaderBoardID,(bool success) => {
                if(success)
                {
                    Debug.Log("Score Posted success! = " + score);
                }
                else
                {
                Debug.Log("Score Posted Failed!");
                }
                });
        }

    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
