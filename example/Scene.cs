/*
 * Builds in code the objects the game's scene would hold and forwards text commands to them as
 * presses. The parts are a fighter with two glove renderers, a managers object with the purchase,
 * Play Games and glove shop components, a nine-page glove shop under a scroll snap, the
 * Facebook/PlayFab controller, and a replaceable login screen. The constructor wires every
 * reference before running the first frame, so the components' Awake and Start find them set.
 * Command calls one press, logs any exception instead of ending the input loop, and then runs
 * three frames.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// The engine's part: builds in code the objects the game's scene holds, runs frames, and turns commands into presses
public class Scene
{
    public GlovesChanger fighter;
    public glove_Manager shop;
    public HorizontalScrollSnap scrollSnap;
    public GPGS_Manager gpgs;
    // The login and leaderboard screen: YourScript or YourScript2
    public dynamic screen;
    /// <summary>
    /// Only objects made by Add with a null parent. Show walks the tree from these, so the entry
    /// prefab, which is built another way, is never printed.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// The current screen's root, which OpenScreen destroys and replaces.
    /// </summary>
    GameObject screenRoot;

    public Scene(string playFabTitleId)
    {
        var fighterObject = Add("Fighter", null);
        fighter = fighterObject.AddComponent<GlovesChanger>();
        // Nine sprites each, named like "Gloves_1[0]" to "Gloves_1[8]", so the show command
        // reveals which index the changer picked.
        fighter.Gloves_1 = Placeholders("Gloves_1");
        fighter.Gloves_2 = Placeholders("Gloves_2");
        fighter._Glove1 = Add("Glove1", fighterObject).AddComponent<SpriteRenderer>();
        fighter._Glove2 = Add("Glove2", fighterObject).AddComponent<SpriteRenderer>();

        var managers = Add("Managers", null);
        managers.AddComponent<IAP_Manager>();
        gpgs = managers.AddComponent<GPGS_Manager>();
        shop = managers.AddComponent<glove_Manager>();
        shop.GloveScreen = Add("GloveScreen", null);
        scrollSnap = Add("ScrollSnap", shop.GloveScreen).AddComponent<HorizontalScrollSnap>();
        shop._Hor_ScrollSnap = scrollSnap;
        // Nine pages, the same count as the placeholder sprites. Each page gets a Frame child
        // holding a Lock Image.
        shop.gloves = new GameObject[9];
        for (int i = 0; i < shop.gloves.Length; i++)
        {
            shop.gloves[i] = Add("Glove" + i, scrollSnap.gameObject);
            Add("Lock", Add("Frame", shop.gloves[i])).AddComponent<Image>();
        }
        shop.Heading = Add("Heading", shop.GloveScreen).AddComponent<Text>();

        // The title id is set before the frame at the end of the constructor, so the controller's
        // Awake and Start already see it.
        Add("PlayfabFacebook", null).AddComponent<PlayfabFacebook_Controller>().playFabTitleId = playFabTitleId;
        OpenScreen(1);
        MonoBehaviour.RunFrame();
    }

    /// <summary>
    /// Every object of the scene goes through here, so the roots list stays complete for Show.
    /// </summary>
    GameObject Add(string name, GameObject parent)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform);
        if (parent == null)
        {
            roots.Add(obj);
        }
        return obj;
    }

    static Sprite[] Placeholders(string name)
    {
        var sprites = new Sprite[9];
        for (int i = 0; i < sprites.Length; i++)
        {
            // Each sprite takes its texture's name, giving names such as "Gloves_2[4]".
            sprites[i] = Sprite.Create(new Texture2D(100, 100) { name = name + "[" + i + "]" }, new Rect(0, 0, 100, 100), Vector2.zero);
        }
        return sprites;
    }

    // Opens the screen in place of the current one, as a scene load does; the controller stays
    void OpenScreen(int number)
    {
        // The old root leaves roots at once, so show no longer prints it, while Destroy removes
        // the object itself only at the end of the next frame.
        if (screenRoot != null)
        {
            GameObject.Destroy(screenRoot);
            roots.Remove(screenRoot);
        }
        screenRoot = Add("LoginScreen" + number, null);
        // Cast to dynamic so both screen types take the same assignments below, resolved at run
        // time. Any number other than 1 builds YourScript2.
        screen = number == 1 ? screenRoot.AddComponent<YourScript>() : (dynamic)screenRoot.AddComponent<YourScript2>();
        screen.profilePicture = Add("ProfilePicture", screenRoot).AddComponent<Image>();
        screen.userName = Add("UserName", screenRoot).AddComponent<Text>();
        screen.playerHighScore = Add("HighScore", screenRoot).AddComponent<Text>();
        screen.ButtonText = Add("LoginButton", screenRoot).AddComponent<Text>();
        screen.scoreField = Add("ScoreField", screenRoot).AddComponent<InputField>();
        var panel = Add("LeaderboardPanel", screenRoot);
        // The panel starts inactive, so Show skips it and its entries until something activates
        // it.
        panel.SetActive(false);
        screen.leaderboardPanel = panel;
        screen.leaderboardEntryParent = Add("Entries", panel).transform;
        screen._resultsCount = 10;
        screen.LeaderBoardName = "HighScore";

        // The entry prefab, kept outside the shown screen as a prefab asset is
        var prefab = new GameObject("Entry");
        dynamic entry = number == 1 ? prefab.AddComponent<LeaderboardEntry>() : (dynamic)prefab.AddComponent<LeaderboardEntry2>();
        entry.PictureImage = Add("Picture", prefab).AddComponent<Image>();
        entry.NameText = Add("Name", prefab).AddComponent<Text>();
        entry.ScoreText = Add("Score", prefab).AddComponent<Text>();
        var boxes = new Image[3];
        for (int i = 0; i < boxes.Length; i++)
        {
            // The boxes are named PositionBox1 to PositionBox3 and all start hidden.
            boxes[i] = Add("PositionBox" + (i + 1), prefab).AddComponent<Image>();
            boxes[i].gameObject.SetActive(false);
        }
        entry.userPositionBox = boxes;
        // Only screen 2's entry gets a rank image, rank text and the three medal colours.
        if (number == 2)
        {
            entry.Rankimage = Add("RankImage", prefab).AddComponent<Image>();
            entry.RankText = Add("Rank", prefab).AddComponent<Text>();
            entry.Gold = new Color(1f, 0.84f, 0f);
            entry.Silver = new Color(0.75f, 0.75f, 0.75f);
            entry.Bronze = new Color(0.8f, 0.5f, 0.2f);
        }
        screen._LeadEntry = entry;
    }

    // One press on the screen, then a few frames
    public void Command(string line)
    {
        // Splits at the first space only, so "heading Red Gloves" gives the argument "Red Gloves".
        // An empty line gives an empty command, which falls to the unknown-command branch.
        var words = line.Trim().Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "scroll":
                    // as the scroll snap's page-changed event wired in the scene does
                    scrollSnap.CurrentPage = int.Parse(argument);
                    shop.changeHeadingvalue(scrollSnap.CurrentPage);
                    break;
                case "heading":
                    shop.changeHeading(argument);
                    break;
                case "buy":
                    shop.buythisGlove(int.Parse(argument));
                    break;
                case "show":
                    foreach (var root in roots)
                    {
                        Show(root.transform, root.name);
                    }
                    break;
                case "gpgs-post":
                    gpgs.postScoreToLeaderBoard(int.Parse(argument));
                    break;
                case "gpgs-leaderboard":
                    gpgs.OnShowLeaderBoard();
                    break;
                case "gpgs-achievements":
                    gpgs.OnshowAchievementUI();
                    break;
                case "account":
                    // An empty argument clears the account, so the next login dialog is cancelled.
                    FB.DeviceAccount = argument;
                    break;
                case "login":
                    screen.OnLoginToFacebookClick();
                    break;
                case "score":
                    // The text goes into the field before the click, as typing and then pressing
                    // would.
                    screen.scoreField.text = argument;
                    screen.OnSaveScoreClick();
                    break;
                case "leaderboard":
                    screen.onLeaderboardClick();
                    break;
                case "screen":
                    OpenScreen(int.Parse(argument));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            // Prints the exception's type and message, then the loop reads the next line.
            Debug.LogException(e);
        }
        // Frames run even after a failed command. Three frames let callbacks and coroutines
        // started by the press move on, and longer ones continue in later commands' frames.
        for (int i = 0; i < 3; i++)
        {
            MonoBehaviour.RunFrame();
        }
    }

    // Prints each active object's path with what it shows
    static void Show(Transform transform, string path)
    {
        // Returning here hides the whole subtree, so checking activeSelf alone is enough.
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        var text = transform.gameObject.GetComponent<Text>();
        var image = transform.gameObject.GetComponent<Image>();
        var renderer = transform.gameObject.GetComponent<SpriteRenderer>();
        // One line per object, for example "GloveScreen/ScrollSnap/Glove0/Frame/Lock sprite=none
        // color=RGBA(1.000, 1.000, 1.000, 1.000)".
        Console.WriteLine(path
            + (text != null ? " text=\"" + text.text + "\"" : "")
            + (image != null ? " sprite=" + (image.sprite?.name ?? "none") + " color=" + image.color : "")
            + (renderer != null ? " sprite=" + (renderer.sprite?.name ?? "none") : ""));
        for (int i = 0; i < transform.childCount; i++)
        {
            Show(transform.GetChild(i), path + "/" + transform.GetChild(i).gameObject.name);
        }
    }
}
