/*
 * One leaderboard row that shows a picture, name, score and rank number. For ranks 1 to 3 it also
 * turns on a highlight box and tints Rankimage gold, silver or bronze.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry2 : MonoBehaviour
{

    public Image PictureImage;
    public Text NameText;
    public Text ScoreText;
    [Header("We will use these images for the top 3 players")]
    public Image[] userPositionBox;
    public Image Rankimage;

    public Color Gold;
    public Color Silver;
    public Color Bronze;

    public Text RankText;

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
        // The rank number is written for every rank; for example, rank 7 shows "7" with no box and
        // leaves Rankimage's colour unchanged.
        RankText.text = userRank.ToString();


        // userPositionBox needs at least three entries, because rank 3 reads index 2.
        switch (userRank)
        {
            case 1:
                userPositionBox[0].gameObject.SetActive(true);
                Rankimage.color = Gold;
                break;
            case 2:
                userPositionBox[1].gameObject.SetActive(true);
                Rankimage.color = Silver;
                break;
            case 3:
                userPositionBox[2].gameObject.SetActive(true);
                Rankimage.color = Bronze;
                break;
            default:
                break;
        }
    }
}
