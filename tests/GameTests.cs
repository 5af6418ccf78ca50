/*
 * Runs xUnit tests against the example's Scene, driving it with text commands through
 * Scene.Command and checking its UI components, the IAP_Manager and PlayfabFacebook_Controller
 * statics and console output. A static constructor seeds the saved shop state before any test
 * runs. Helpers read a glove's lock marker, capture console output, log a scene in to a named
 * account and leaderboard, and collect leaderboard rows of either entry type. Each test takes a
 * new leaderboard name or logs out any leftover login first, so results do not depend on earlier
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Through the example's scene. The engine, the servers and the scripts' statics live for the whole process, as in
// the game, so each test builds its own scene and holds in whatever order the tests run.
public class GameTests
{
    /// <summary>
    /// Runs once before the class is first used, so the file exists before any Scene is built; its
    /// purchases 0, 2, 5 and glove 2 are the values StartRestoresTheSavedGame asserts.
    /// </summary>
    static GameTests()
    {
        File.WriteAllText("PlayerPrefs.txt", "Purchase=1\nPurchaseList=0,2,5\nGloves=2\n");
    }

    /// <summary>
    /// The glove's first grandchild is the lock marker: active means not bought, as the tests after
    /// scrolling and buying show.
    /// </summary>
    static bool Locked(Scene scene, int glove)
    {
        return scene.shop.gloves[glove].transform.GetChild(0).GetChild(0).gameObject.activeSelf;
    }

    /// <summary>
    /// Console.Out is restored in finally, so an action that throws does not leave later tests
    /// writing into this StringWriter.
    /// </summary>
    static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void StartRestoresTheSavedGame()
    {
        var scene = new Scene("TITLE");
        // Gloves=2 from the seeded file picks index 2 for both glove sprites and for the scroll
        // snap's starting page.
        Assert.Same(scene.fighter.Gloves_1[2], scene.fighter._Glove1.sprite);
        Assert.Same(scene.fighter.Gloves_2[2], scene.fighter._Glove2.sprite);
        Assert.Equal(2, scene.scrollSnap.StartingScreen);
        Assert.Equal(2, scene.scrollSnap.CurrentPage);
        Assert.Equal("Click to Select", scene.shop.Heading.text);
        Assert.False(Locked(scene, 2));
        Assert.Equal(new List<int> { 0, 2, 5 }, IAP_Manager.Purchased_Items_list);
    }

    [Fact]
    public void ScrollingShowsWhetherTheGloveIsBought()
    {
        var scene = new Scene("TITLE");
        scene.Command("scroll 5");
        Assert.Equal("Click to Select", scene.shop.Heading.text);
        Assert.False(Locked(scene, 5));
        scene.Command("buy 3");
        scene.Command("scroll 3");
        Assert.Equal("Click to Buy", scene.shop.Heading.text);
        Assert.True(Locked(scene, 3));
    }

    [Fact]
    public void HeadingAndBuyingAGlove()
    {
        var scene = new Scene("TITLE");
        scene.Command("heading 2");
        Assert.Equal("Click to Select", scene.shop.Heading.text);
        scene.Command("heading 3");
        Assert.Equal("Click to Buy", scene.shop.Heading.text);
        // Buying from the heading unlocks glove 3, makes it the starting screen and closes the
        // glove screen.
        scene.Command("buy 3");
        Assert.False(Locked(scene, 3));
        Assert.Equal(3, scene.scrollSnap.StartingScreen);
        Assert.False(scene.shop.GloveScreen.activeSelf);
    }

    [Fact]
    public void PlayGamesSignsInAndShowsAPostedScore()
    {
        var scene = new Scene("TITLE");
        // Building the scene alone signs the local user in.
        Assert.True(Social.localUser.authenticated);
        var output = Output(() =>
        {
            scene.Command("gpgs-post 4321");
            scene.Command("gpgs-leaderboard");
        });
        Assert.Contains("Score Posted success! = 4321", output);
        Assert.Contains("1. Player of this device 4321", output);
    }

    // A scene whose screen number shows the leaderboard named, logged in to the Facebook account
    static Scene LoggedIn(string account, int screen = 1, string leaderboard = "HighScore")
    {
        // The login command toggles, so a login left over from an earlier test is undone first.
        var scene = new Scene("TITLE");
        if (PlayfabFacebook_Controller.SharedInstance._IsLoginToFacebook)
        {
            scene.Command("login");
        }
        scene.Command("screen " + screen);
        // Each caller names its own leaderboard, because scores posted by earlier tests stay on
        // the server for the whole process.
        scene.screen.LeaderBoardName = leaderboard;
        scene.Command("account " + account);
        scene.Command("login");
        return scene;
    }

    /// <summary>
    /// Rows come from either LeaderboardEntry or LeaderboardEntry2, taken as dynamic so tests read
    /// the same field names from both types.
    /// </summary>
    static List<dynamic> Entries(Scene scene)
    {
        var entries = new List<dynamic>();
        Transform parent = scene.screen.leaderboardEntryParent;
        for (int i = 0; i < parent.childCount; i++)
        {
            var entry = parent.GetChild(i).gameObject;
            entries.Add(entry.GetComponent<LeaderboardEntry>() ?? (dynamic)entry.GetComponent<LeaderboardEntry2>());
        }
        return entries;
    }

    [Fact]
    public void LoginShowsTheProfileAndNamesThePlayFabPlayer()
    {
        // The account name is 30 characters: the profile shows all of it, the leaderboard row only
        // the first 25.
        var name = "Maximiliana Wolfeschlegelstei";
        var scene = LoggedIn(name + "n", 1, "Names");
        Assert.Equal(name + "n", (string)scene.screen.userName.text);
        Assert.Equal("Logout of FB", (string)scene.screen.ButtonText.text);
        Image picture = scene.screen.profilePicture;
        Assert.NotNull(picture.sprite);

        scene.Command("score 5");
        scene.Command("leaderboard");
        var entry = Assert.Single(Entries(scene));
        Assert.Equal(name.Substring(0, 25), (string)entry.NameText.text);
        Assert.Equal(picture.sprite.name, (string)entry.PictureImage.sprite.name);
    }

    [Fact]
    public void LogoutThenLoginAsAnotherAccount()
    {
        var scene = LoggedIn("Carol");
        scene.Command("score 50");
        // A second login logs out, clearing the name, score, picture and leaderboard panel.
        scene.Command("login");
        Assert.False(PlayfabFacebook_Controller.SharedInstance._IsLoginToFacebook);
        Assert.Equal("Your not signed into Facebook", (string)scene.screen.userName.text);
        Assert.Equal("Login to FB", (string)scene.screen.ButtonText.text);
        Assert.Equal("", (string)scene.screen.playerHighScore.text);
        Assert.Null(scene.screen.profilePicture.sprite);
        Assert.False(scene.screen.leaderboardPanel.activeSelf);

        scene.Command("account Dave");
        scene.Command("login");
        Assert.Equal("Dave", (string)scene.screen.userName.text);
        Assert.Equal("Logout of FB", (string)scene.screen.ButtonText.text);
        // Dave has posted no score, so his high score shows nothing.
        Assert.True(string.IsNullOrEmpty(scene.screen.playerHighScore.text));
    }

    [Fact]
    public void SaveScoreKeepsTheHighScore()
    {
        var scene = LoggedIn("Erin", 1, "Saves");
        // Without a number, nothing is posted and the leaderboard stays empty.
        scene.Command("score");
        scene.Command("leaderboard");
        Assert.Empty(Entries(scene));

        scene.Command("score 500");
        Assert.Equal("500", (string)scene.screen.playerHighScore.text);
        // A lower score leaves the displayed high score at 500.
        scene.Command("score 200");
        Assert.Equal("500", (string)scene.screen.playerHighScore.text);
        // A non-numeric score writes no exception and changes nothing.
        Assert.DoesNotContain("Exception", Output(() => scene.Command("score abc")));
        Assert.Equal("500", (string)scene.screen.playerHighScore.text);
        scene.Command("leaderboard");
        // The row holds 200, the last posted score, while the profile keeps the best, 500.
        Assert.Equal("200", (string)Assert.Single(Entries(scene)).ScoreText.text);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void LeaderboardShowsThePlayersBestFirst(int screen)
    {
        // A leaderboard per screen keeps the two cases from seeing each other's scores.
        var leaderboard = "Ranks" + screen;
        var scene = LoggedIn("Fay", screen, leaderboard);
        scene.Command("score 100");
        scene.Command("login");
        scene.Command("account Gus");
        scene.Command("login");
        scene.Command("score 700");
        scene.Command("leaderboard");
        // Loading twice still gives two rows, so the list is rebuilt rather than appended.
        scene.Command("leaderboard");

        var entries = Entries(scene);
        Assert.Equal(2, entries.Count);
        Assert.Equal(new[] { "Gus", "Fay" }, new string[] { entries[0].NameText.text, entries[1].NameText.text });
        Assert.Equal(new[] { "700", "100" }, new string[] { entries[0].ScoreText.text, entries[1].ScoreText.text });
        // Box 0 marks the logged-in player's row (Gus), box 1 the other player's.
        Assert.True(entries[0].userPositionBox[0].gameObject.activeSelf);
        Assert.True(entries[1].userPositionBox[1].gameObject.activeSelf);
        Assert.NotNull(entries[1].PictureImage.sprite);
        // Only screen 2 rows carry a rank number and a gold or silver rank colour.
        if (screen == 2)
        {
            Assert.Equal(new[] { "1", "2" }, new string[] { entries[0].RankText.text, entries[1].RankText.text });
            Assert.Equal(entries[0].Gold, entries[0].Rankimage.color);
            Assert.Equal(entries[1].Silver, entries[1].Rankimage.color);
        }
    }

    [Fact]
    public void ScreenOpenedWhileLoggedInShowsTheProfile()
    {
        var scene = LoggedIn("Hana");
        scene.Command("score 42");
        // Opening another screen while logged in fills its profile from the current login.
        scene.Command("screen 2");
        Assert.Equal("Hana", (string)scene.screen.userName.text);
        Assert.Equal("Logout of FB", (string)scene.screen.ButtonText.text);
        Assert.Equal("42", (string)scene.screen.playerHighScore.text);
        Assert.NotNull(scene.screen.profilePicture.sprite);
    }

    [Fact]
    public void EmptyTitleIdLogsNobodyIn()
    {
        var scene = new Scene("TITLE");
        var controller = PlayfabFacebook_Controller.SharedInstance;
        if (controller._IsLoginToFacebook)
        {
            scene.Command("login");
        }
        // The title id is restored in finally so later tests can log in even if an assertion
        // fails.
        controller.playFabTitleId = "";
        try
        {
            var output = Output(() =>
            {
                scene.Command("account Ivan");
                scene.Command("login");
            });
            Assert.Contains("PlayFab Title Id is null", output);
        }
        finally
        {
            controller.playFabTitleId = "TITLE";
        }
        // With no title id, neither Facebook nor PlayFab counts as logged in.
        Assert.False(controller._IsLoginToFacebook);
        Assert.False(controller._IsLoginToPlayfab);
    }
}
