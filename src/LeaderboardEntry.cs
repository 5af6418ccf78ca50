/*
 * One leaderboard row: the setters write a picture, a name and a score into its UI parts, and the
 * rank setter highlights the top three.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    public Image PictureImage;
    public Text NameText;
    public Text ScoreText;
    [Header("We will use these images for the top 3 players")]
    public Image[] userPositionBox;

    public void SetUserPicture(Sprite userPicture)
    {
        PictureImage.sprite = userPicture;
    }

    public void SetUserName(string userName)
    {
        NameText.text = userName;
    }

    public void SetUserScore(int userScore)
    {
        ScoreText.text = userScore.ToString();
    }

    public void SetUserRank(int userRank)
    {
        // Ranks count from 1, so rank 1 turns on userPositionBox[0]. Any rank other than 1 to 3
        // changes nothing. Boxes are only switched on here, never hidden.
        switch (userRank)
        {
            case 1:
                userPositionBox[0].gameObject.SetActive(true);
                break;
            case 2:
                userPositionBox[1].gameObject.SetActive(true);
                break;
            case 3:
                userPositionBox[2].gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
}
