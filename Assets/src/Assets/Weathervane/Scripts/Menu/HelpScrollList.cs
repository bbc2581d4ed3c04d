/*
 * Builds the help menu's list of tutorial entries and handles taps on them. Most entries start a
 * tutorial through the state machine; an entry whose title matches one translated string instead
 * opens a large popup paged through howToPlayTopics, with a picture per page. Offline play and
 * tutorial progress can grey out an entry and remove its tap handler, and a symbol shows whether
 * each tutorial is done. curIndex is the open page, or -1 when no popup is open; oldIndex is the
 * page from the previous UpdatePopupItems call. Together they decide which paging buttons are
 * enabled.
 */
using System;
using UnityEngine;
using GarbeRio.GameEngine;
using GarbeRio.GameEngine.AssetBundling;
using GarbeRio.GameEngine.ResourceManagement;

public class HelpScrollList : MonoBehaviour
{
	/// <summary>
	/// Translation keys for list subtitles: entry i uses element i, and entry 6 can switch to
	/// element 7.
	/// </summary>
	public readonly static int[] tutorialTopics = {1593, 1594, 1595,
		1596, 1597, 1598, 1802, 1442 };
	
	/// <summary>
	/// One translation key per popup page title; there are 15 pages, so the page text runs from
	/// 1/15 to 15/15.
	/// </summary>
	public readonly static int[] howToPlayTopics = {955, 960, 967,
		974, 980, 986, 991, 995,
		1001, 1006, 1010, 1016, 1021,
		1027, 1037
	};
	
	/// <summary>
	/// Indexed by curIndex, so it needs one image per how-to-play page; Start hides the parent of
	/// element 0.
	/// </summary>
	public GameObject[] tutorialImages;
	
	public GameObject listItemPrefabNormal;
	public GameObject listItemPrefabLight;
	public GameObject popupItems;
	public UIButton prevButton;
	public UIButton nextButton;
	public SpriteText pageNumber;
	
	public UIScrollList scrollList;
	
	SimplePopup popup;
	int curIndex = -1;
	int oldIndex = -1;

	#region Monobehaviour
	
	void Start()
	{
		InitList();
		UpdatePopupItems();
		tutorialImages[0].transform.parent.gameObject.SetActiveRecursively(false);
	}

	#endregion

	#region Public methods

	public void InitList()
	{
		// AddItemToList advances i through ref, so i stays in step with j and runs from 0 to 6.
		int i = 0;
		bool isLightButton = false;
		
		// Magic number to exlude the last helpTopic. (SMD-3503)
		for (int j = 0; j < tutorialTopics.Length - 1; j++)
		{
			// Rows alternate normal and light, starting with normal.
			if (!isLightButton)
			{
				AddItemToList(ref i, false);
				isLightButton = true;
			}
			else if (isLightButton)
			{
				AddItemToList(ref i, true);
				isLightButton = false;
			}
		}
	}

	public void AddItemToList(ref int index, bool lightButtonPrefab)
	{
		GameObject go = null;
		if (!lightButtonPrefab)
		{
			go =  (GameObject)GameObject.Instantiate(listItemPrefabNormal, new Vector3(0, 0, -0.1f), Quaternion.identity) as GameObject;
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(listItemPrefabLight, new Vector3(0, 0, -0.1f), Quaternion.identity) as GameObject;
		}
		HelpListItem li = go.GetComponent<HelpListItem>() as HelpListItem;
		
		// Entries are numbered from 1: index 0 is titled with the translated prefix plus " 1".
		int subTitleIndex = index+1;
		li.SetItemTitle(Translations.GetString(1586) + " " + subTitleIndex);
		li.SetItemSubTitle(Translations.GetString(tutorialTopics[index]));
		
		UIButton listButton = go.GetComponentInChildren<UIButton>() as UIButton;
		
		// The same 1-based number is later cast to TutorialProgress as the tutorial to start.
		listButton.data = index+1;
		listButton.AddValueChangedDelegate(ListButtonPressed);
		
		// In an offline game, entries 3, 4 and 5 are greyed and cannot be tapped.
		if (SinglePlayerGame.offlineGame && index > 2 && index < 6)
		{
			go.gameObject.BroadcastMessage("SetColor", new Color(0.3f, 0.3f, 0.3f, 1));
			listButton.RemoveValueChangedDelegate(ListButtonPressed);
		}
		
		if (index == 3) // first prerequisite for unlock in tutorial
		{
			if (MainSupport.defaultDeckChosen || TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.SHOP_STARTER))
			{
				go.gameObject.BroadcastMessage("SetColor", new Color(0.3f, 0.3f, 0.3f, 1));
				listButton.RemoveValueChangedDelegate(ListButtonPressed);
			}		
		}
		if (index == 5) // second prerequisite for unlock in tutorial
		{
			if (MainSupport.boosterChosen || TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.SHOP_BOOSTER))
			{
				go.gameObject.BroadcastMessage("SetColor", new Color(0.3f, 0.3f, 0.3f, 1));
				listButton.RemoveValueChangedDelegate(ListButtonPressed);
			}
		}
		// Entry 6 is always greyed and cannot be tapped; once MY_COLLECTION is done, its subtitle
		// becomes tutorialTopics[7].
		if (index == 6) // third prerequisite for unlock in tutorial
		{
			go.gameObject.BroadcastMessage("SetColor", new Color(0.3f, 0.3f, 0.3f, 1));
			listButton.RemoveValueChangedDelegate(ListButtonPressed);
			if (TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.MY_COLLECTION))
			{
				li.SetItemSubTitle(Translations.GetString(tutorialTopics[index+1]));
			}
		}
		
		// Done-state is looked up with the same 1-based value used as the button data.
		if (TutorialManager.Instance.IsTutorialDone((TutorialManager.TutorialProgress) subTitleIndex))
		{
			li.SetSymbol(true);
		}
		else
		{
			li.SetSymbol(false);
		}
		scrollList.AddItem(go);
		index++;
	}
	#endregion
	
	#region Delegates
	
	private void ListButtonPressed(IUIObject uiObject)
	{
		// Taps are ignored while a popup is open.
		if (popup != null)
		{
			return;
		}
		UIButton button = uiObject as UIButton;
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		// The choice rests on the row's displayed title text, not on its data.
		if (button.transform.parent.FindChild("LabelTitle").GetComponentInChildren<SpriteText>().Text == Translations.GetString(1600))
		{
			curIndex = 0;
			// Opens at page 0, matching the image that OpenHelpPopup activates.
			OpenHelpPopup(Translations.GetString(howToPlayTopics[0]), string.Empty);
			UpdatePopupItems();
		}
		else
		{
			TutorialManager.startedFromMenu = true;
			TutorialManager.Instance.CurrentTutorial = (TutorialManager.TutorialProgress)(int) button.data;
			StateMachine.Trigger(SM_EVENTS.TutorialScreen);
		}
	}
	
	private void OpenHelpPopup(string title, string text)
	{
		tutorialImages[0].SetActiveRecursively(true);
		popup = SimplePopup._PopupLarge() as SimplePopup;
		popup.Message.maxWidth = 22f;
		popup.Initialize(popupResponse, title, text, true, new Vector3(0, 0, -5));
		popup.Message.SetLineSpacing(0.8f);
	}
	
	private void popupResponse(bool response)
	{
		// Any popup answer closes paging: the current image is hidden, curIndex returns to -1 and
		// the paging items are hidden.
		tutorialImages[curIndex].SetActiveRecursively(false);
		curIndex = -1;
		popup = null;
		UpdatePopupItems();
		Resources.UnloadUnusedAssets();
	}
	
	private void nextTutorialPressed()
	{
		tutorialImages[curIndex].SetActiveRecursively(false);
		// Staying inside howToPlayTopics relies on UpdatePopupItems disabling next on the last
		// page and previous on the first.
		curIndex++;
		UpdateTutorialPopup();
	}
	
	private void prevTutorialPressed()
	{
		tutorialImages[curIndex].SetActiveRecursively(false);
		curIndex--;
		UpdateTutorialPopup();
	}
	#endregion
	
	#region Private methods
	
	private void UpdateTutorialPopup()
	{
		popup.Message.Text = string.Empty;
		popup.Title.Text = Translations.GetString(howToPlayTopics[curIndex]);
		tutorialImages[curIndex].SetActiveRecursively(true);
		UpdatePopupItems();
	}
	
	private void UpdatePopupItems()
	{
		// Example: opening sets curIndex 0 with oldIndex -1, so the items are shown, previous is
		// disabled and the text reads 1/15. Going to page 1 (oldIndex 0) enables both buttons and
		// shows 2/15. Page 14 disables next.
		if (curIndex == -1) //Do not show
		{
			popupItems.SetActiveRecursively(false);
		}
		else if (oldIndex == -1) //Was not active, set item active
		{
			popupItems.SetActiveRecursively(true);
		}
		if (curIndex == 0) //Is first, disable previous button
		{
			prevButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else if (curIndex == howToPlayTopics.Length - 1) //Is last, disable next button
		{
			nextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else if (oldIndex == 0 || oldIndex == howToPlayTopics.Length - 1) //is a middle card, enable both buttons if it was on disabled before
		{
			prevButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			nextButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		pageNumber.Text = (curIndex+1) + "/" + howToPlayTopics.Length;
		oldIndex = curIndex;
	}
	
	#endregion
	
	#region MergeTemp
	/// <summary>
	/// Returns fixed English help text for indexes 0 to 10 and null for any other index.
	/// </summary>
	public static string GetTutorialText(int index)
	{
		switch (index)
		{
			#region tutorials
			case 0:
			{
				return "Conquer your opponent's stronghold\nor\ngain 60 domination points";
			}
			case 1:
			{
				return "Decks consist of at least 30 cards and no more than 3 copies of any single card.\n\nEach deck is built around a hero, which decides the cabals that you can use.";
			}
			case 2:
			{
				return "All heroes have a special ability that can be activated once per game.\n\nHeroes also reduce the cost of cards from their own cabal.";
			}
			case 3:
			{
				return "To play a card, you have to pay resources equal to its base cost plus loyalty cost.\n\nLoyalty costs are reduced for each unit you already control of the same cabal.";
			}
			case 4:
			{
				return "Tiles are conquered with units. In addition to generating domination points, special locations either generate resources or allow the deployment of units.";
			}
			case 5:
			{
				return "Each turn you get resources, domination points and a card.\n\nYou can play cards, move units and use abilities in any order.";
			}
			case 6:
			{
				return "Moving, attacking and some special abilities exhaust the unit, making it unavailable until your next turn. Units are played on your stronghold or on a conquered deployment location.";
			}
			case 7:
			{
				return "Units have a power rating that indicates both how much damage they deal and can survive. A red number indicates damage and a green number indicates Stamina, which is additional damage resistance.";
			}
				case 8:
			{
				return "Units in combat attack each other simultaneously, unless Fast Attack or Slow Attack abilities are involved. Toughness ability blocks off one point of damage each time the unit is hit.";
			}
				case 9:
			{
				return "Activating hero and unit abilities usually has a resource cost to play. They may also exhaust the unit.";
			}
			case 10:
			{
				return "Action cards are played once and then discarded. They may have effects on units, players or the game board.";
			}
			#endregion
			default:
				return null;
		}
	}

	#endregion
}
