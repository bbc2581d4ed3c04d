/*
 * Loads the leaderboard from the server and shows it as a scrollable list. Awake sends the request
 * and puts up a loader with a cancel button. ReceiveLeaderboard shows the last entry of the reply
 * as the player's own rating and adds each other entry as a collapsed row, alternating normal and
 * light prefabs. Tapping a collapsed row swaps it for an expanded copy at the same index, while
 * selectedItem and selectedIndex keep the removed collapsed container. Tapping the expanded row,
 * or another collapsed row, puts that container back.
 */
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public class LeaderboardScrollList : MonoBehaviour
{
    public GameObject listItemPrefabNormalCollapsed;
    public GameObject listItemPrefabLightCollapsed;
    public GameObject listItemPrefabNormalExpanded;
    public GameObject listItemPrefabLightExpanded;
    private GameObject listEndLine;
    private GameObject selectedListItem;
    public UIScrollList scrollList;
    /// <summary>
    /// Collapsed row container taken out of the list while its expanded copy is shown; null when no
    /// row is expanded.
    /// </summary>
    private UIListItemContainer selectedItem;
    private int selectedIndex;
    private DelegateSelectDeck delSelectDeck;
    private LoaderIcon loader;
    /// <summary>
    /// Set by the cancel button so a reply that arrives later is ignored.
    /// </summary>
    private bool cancelled;

    private void Awake()
    {
        if (MainSupport.IsIphone5)
        {
            scrollList.viewableArea = new Vector2(26.6666679f, 40.9f);
            scrollList.transform.position = new Vector3(0f, -7f, 0f);
        }
        GetLeaderboardItems();

        // The loader sits 5 units in front of the main camera along z, and its cancel button calls
        // CancelDownloadingLeaderboard.
        var go = (GameObject)Instantiate(Resources.Load("Support/Loader"));
        go.transform.position = Camera.mainCamera.transform.position + new Vector3(0f, 0f, 5f);
        loader = (LoaderIcon)go.GetComponent<LoaderIcon>();
        loader.SetFeedbackText(Translations.GetString(1139), false);
        loader.EnableCancelButton(CancelDownloadingLeaderboard);
    }

    public void GetLeaderboardItems()
    {
        MessageCreator._GetLeaderboards(ReceiveLeaderboard, false, 0);
    }

    private void CancelDownloadingLeaderboard()
    {
        cancelled = true;
        // Nothing here stops the request itself, which is why ReceiveLeaderboard checks cancelled
        // first.
        StateMachine.Trigger(SM_EVENTS.Back);
    }

    private void ReceiveLeaderboard(string error, List<LeaderboardPlayerData> leaderboards)
    {
        if (cancelled) return;

        var leaderboardRatingLabel = GameObject.Find("LabelSubTitle").GetComponent<SpriteText>();
        if (error == null)
        {
            if (scrollList == null) Debug.Log("ScrollList null");
            // Clearing first keeps list positions equal to the loop index i. AddPlayerToList
            // stores i in each button's Data, and PlayerItemSelected uses it as the list index.
            scrollList.ClearList(true);
            if (leaderboards == null) Debug.Log("leaderboards null");
            // The last entry holds the player's own rating rather than a row. With 11 entries,
            // entries 0 to 9 become rows and entry 10 sets the subtitle and
            // MainSupport.playerRating, floored so that 1523.8 gives 1523.
            var firstData = leaderboards[leaderboards.Count - 1];
            var playerRating = Mathf.FloorToInt(firstData.rating);
            MainSupport.playerRating = playerRating;
            leaderboardRatingLabel.Text = Translations.GetString(1140) + " " + playerRating;
            // Even indices get the normal prefab and odd ones the light prefab.
            bool nextLighter = false;
            for (int i = 0; i < leaderboards.Count - 1; i++)
            {
                LeaderboardPlayerData lData = leaderboards[i];
                if (!nextLighter)
                {
                    AddPlayerToList(lData.rank,
                        lData.name.ToUpper(),
                        Mathf.FloorToInt(lData.rating), SPConfig.GetLevelWithXP(lData.SPexperience),
                        lData.matches, i, false);
                    nextLighter = true;
                }
                else if (nextLighter)
                {
                    AddPlayerToList(lData.rank,
                        lData.name.ToUpper(),
                        Mathf.FloorToInt(lData.rating), SPConfig.GetLevelWithXP(lData.SPexperience),
                        lData.matches, i, true);
                    nextLighter = false;
                }
            }
            // On success the loader goes at once; on error it shows the message for 3 seconds
            // before it is destroyed.
            Destroy(loader.gameObject);
        }
        else
        {
            loader.SetFeedbackText(error, false);
            Destroy(loader.gameObject, 3f);
            Debug.LogError(error);
        }
    }

    /// <summary>
    /// Builds a collapsed row from the light or normal prefab at z -0.1 and fills it through
    /// LeaderboardListItem.Initialize. It then hooks its button to PlayerItemSelected with data as
    /// the list index and appends the row.
    /// </summary>
    public void AddPlayerToList(int playerRank, string playerName, int playerPoints, int level, int matchAmount, int data, bool prefabLight)
    {
        if (!prefabLight)
        {
            var item = (GameObject)Instantiate(listItemPrefabNormalCollapsed, new Vector3(0.0f, 0.0f, -0.1f), Quaternion.identity);
            var playerInfo = item.GetComponent<LeaderboardListItem>();
            playerInfo.Initialize(playerRank, playerName, playerPoints, level, matchAmount);
            var playerInfoBtn = item.GetComponentInChildren<UIButton>();
            playerInfoBtn.AddValueChangedDelegate(PlayerItemSelected);
            playerInfoBtn.Data = data;
            scrollList.AddItem(item);
        }
        else if (prefabLight)
        {
            var item = (GameObject)Instantiate(listItemPrefabLightCollapsed, new Vector3(0.0f, 0.0f, -0.1f), Quaternion.identity);
            var playerInfo = item.GetComponent<LeaderboardListItem>();
            playerInfo.Initialize(playerRank, playerName, playerPoints, level, matchAmount);
            var playerInfoBtn = item.GetComponentInChildren<UIButton>();
            playerInfoBtn.AddValueChangedDelegate(PlayerItemSelected);
            playerInfoBtn.Data = data;
            scrollList.AddItem(item);
        }
    }

    /// <summary>
    /// The parent's component picks the branch: an expanded row collapses back and a collapsed row
    /// expands.
    /// </summary>
    private void PlayerItemSelected(IUIObject obj)
    {
        int index = (int)((IEZDragDrop)obj).Data;
        if (obj.transform.parent.gameObject.GetComponent<LeaderboardListItemExpanded>() != null)
        {
            if (selectedItem != null && selectedIndex >= 0)
            {
                scrollList.RemoveItem(index, true, false);
                scrollList.InsertItem(selectedItem, index, false);
                selectedItem = null;
                selectedIndex = -1;
            }

        }
        else if (obj.transform.parent.gameObject.GetComponent<LeaderboardListItem>() != null)
        {
            GameObject item = null;
            // The expanded prefab matches the collapsed row's light or normal style, so the
            // alternation is kept.
            if (obj.transform.parent.gameObject.GetComponent<LeaderboardListItem>().isLightVersion)
            {
                item = (GameObject)Instantiate(listItemPrefabLightExpanded, new Vector3(0.0f, 0.0f, -0.1f), Quaternion.identity);
            }
            else
            {
                item = (GameObject)Instantiate(listItemPrefabNormalExpanded, new Vector3(0.0f, 0.0f, -0.1f), Quaternion.identity);
            }

            var LLItem = obj.transform.parent.gameObject.GetComponent<LeaderboardListItem>();

            LeaderboardListItemExpanded playerInfo = item.GetComponent<LeaderboardListItemExpanded>();
            // Rank, name and points are copied as already formatted text. The new button gets the
            // same index so that tapping it collapses the row again.
            playerInfo.Initialize(LLItem.PlayerRankSpriteText.Text, LLItem.PlayerNameSpriteText.Text, LLItem.PlayerPointsSpriteText.Text, LLItem.playerLevel, LLItem.matches);
            var playerInfoBtn = item.GetComponentInChildren<UIButton>();
            playerInfoBtn.AddValueChangedDelegate(PlayerItemSelected);
            playerInfoBtn.Data = index;

            // Only one row is expanded at a time, so any earlier one is put back at its own index
            // first.
            if (selectedItem != null && selectedIndex >= 0)
            {
                scrollList.RemoveItem(selectedIndex, true, false);
                scrollList.InsertItem(selectedItem, selectedIndex, false);
                selectedItem = null;
            }
            // The collapsed container is kept in selectedItem. It is removed with false as the
            // second argument, unlike the true used for expanded rows, because it is inserted back
            // later.
            selectedItem = (UIListItemContainer)scrollList.GetItem(index);
            selectedIndex = index;
            scrollList.RemoveItem(index, false, false);
            var listItemContainer = item.GetComponent<UIListItemContainer>();
            scrollList.InsertItem(listItemContainer, index, false);
        }
    }
}
