/*
 * Sets up the play menu buttons. In offline mode Awake greys out and disables the online, friend
 * match and leaderboard buttons. When SaveManager.shouldEnableEveryPlay is false, Start hides
 * replays and moves two buttons into its row. Online, Start asks the server for the player's rank,
 * and GetRankReply writes rank and rating into the online match subtitles.
 */
using UnityEngine;

public class PlayMenu : MonoBehaviour
{
    [SerializeField]
    private UIButton _onlineMatch;

    [SerializeField]
    private UIButton _friendMatch;

    [SerializeField]
    private UIButton _singlePlayer;

    [SerializeField]
    private UIButton _howToPlay;

    [SerializeField]
    private UIButton _replays;

    [SerializeField]
    private UIButton _leaderboards;

    [SerializeField]
    private SpriteText _onlineMatchSubtitleLeft;

    [SerializeField]
    private SpriteText _onlineMatchSubtitleRight;

    private void Awake()
    {
        if (SinglePlayerGame.offlineGame)
        {
            // The colour goes to every child that has SetColor; children without it are skipped
            // without error.
            _onlineMatch.BroadcastMessage("SetColor", Color.gray, SendMessageOptions.DontRequireReceiver);
            _onlineMatch.transform.GetComponent<UIButton>().controlIsEnabled = false;

            _friendMatch.BroadcastMessage("SetColor", Color.gray, SendMessageOptions.DontRequireReceiver);
            _friendMatch.transform.GetComponent<UIButton>().controlIsEnabled = false;

            _leaderboards.BroadcastMessage("SetColor", Color.gray, SendMessageOptions.DontRequireReceiver);
            _leaderboards.transform.GetComponent<UIButton>().controlIsEnabled = false;
        }
    }

    private void Start()
    {
        if (!SaveManager.shouldEnableEveryPlay())
        {
            _leaderboards.transform.localPosition = new Vector3(-5f,-14f,0f);
            _howToPlay.transform.localPosition = new Vector3(5f,-14f,0f);
            _replays.gameObject.SetActiveRecursively(false);
        }
        if (!SinglePlayerGame.offlineGame) MessageCreator._GetRank(GetRankReply);
    }

    /// <summary>
    /// Values of 10000 and up are grouped in threes with spaces. 12345 formats as " 12 345", where
    /// the unused placeholders leave a leading space that Trim removes.
    /// </summary>
    void UpdateRating(int rating)
    {
        string ratingString;
        if (rating < 10000)
        {
            ratingString = rating.ToString();
        }
        else
        {
            ratingString = rating.ToString("### ### ##0");
        }
        ratingString = ratingString.Trim();
        _onlineMatchSubtitleRight.Text = Translations.GetString(1147) + " " + ratingString;
    }

    private void GetRankReply(string error, int rank, int rating)
    {
        // Errors are ignored, and so is a reply that arrives after the subtitle object is gone.
        if (error != null || _onlineMatchSubtitleLeft == null) return;
        // Rank 0 hides the rank subtitle and leaves the rating text unchanged.
        if (rank == 0)
        {
            _onlineMatchSubtitleLeft.Hide(true);
        }
        else
        {
            _onlineMatchSubtitleLeft.Hide(false);
            MainSupport.playerRank = rank;
            string rankString;
            if (rank < 10000)
            {
                rankString = rank.ToString();
            }
            else
            {
                rankString = rank.ToString("### ### ##0");
            }
            rankString = rankString.Trim();
            _onlineMatchSubtitleLeft.Text = Translations.GetString(1146) + " " + rankString;
            UpdateRating(rating);
        }
    }
}
