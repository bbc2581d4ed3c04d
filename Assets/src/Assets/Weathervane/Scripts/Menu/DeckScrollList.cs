/*
 * Builds the deck list for the DeckManagement and DeckSelection scenes from CardStorage. A tap on
 * a deck goes to the DelegateSelectDeck the scene needs. In DeckManagement that is the deck
 * editor; in DeckSelection it is a match handler's SelectDeck. That handler reports back through
 * Starting, UpdateLoaderFeedback, Cancelled, Error and either GameCode or AIMatchTimer, which
 * drive a loader icon and the friend code label. A pending AI timer can turn a quickmatch wait
 * into an online AI match: StartAIMatch sets readyToStartAgainstAI and cancels the handler. The
 * next Cancelled call then sends the AI start message, and StartedAIMatchReply switches state two
 * seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.Extraordinaries.Client;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;

/**
 * @brief Shows deck list on the DeckManagement and DeckSelection screens. The list is made up of DeckListItem objects.
 */
public class DeckScrollList : MonoBehaviour
{
	/// <summary>
	/// Of these values, only READY_TO_START is tested, in StartedAIMatchReply.
	/// </summary>
	private enum QUICKMATCH_STATE
	{
		NORMAL = 1,
		DECK_SYNC = 2,
		QUICKMATCH = 3,
		WAIT_FOR_OPPONENT = 4,
		CANCEL_QUICKMATCH = 5,
		READY_TO_START = 6,
		ERROR = 7,
	};

	/// <summary>
	/// LoadDeckList sets this and Start writes it into the header label; it stays empty in
	/// DeckManagement.
	/// </summary>
	string title = string.Empty;
	bool playerSetOnQuickmatchQueue = false;
	public bool PlayerSetOnQuickmatchQueue { get { return playerSetOnQuickmatchQueue; } }
	private QUICKMATCH_STATE currentState = QUICKMATCH_STATE.NORMAL;
	
	public GameObject listItemPrefabNormal;
	public GameObject listItemPrefabLight;
	public UIScrollList scrollList;
	public SpriteText friendGameCode;

	/// <summary>
	/// Receives the save slot of a tapped deck and is replaced on each LoadDecksFromCardStorage
	/// call; while it is null a tap only logs a message.
	/// </summary>
	private DelegateSelectDeck delSelectDeck;

	/// <summary>
	/// Created in Starting; UpdateLoaderFeedback and Error use it without a null check, so they
	/// rely on Starting having run first.
	/// </summary>
	private LoaderIcon loader;
	/// <summary>
	/// Set by StartAIMatch so the next Cancelled call requests an AI match instead of closing the
	/// loader; cleared when that request returns an error.
	/// </summary>
	private bool readyToStartAgainstAI = false;
	private DeckSelectHandler deckSelectHandler;
	
	
	void Start()
	{
		// LoadDeckList must run first because it sets title, which the next line writes into the
		// header.
		LoadDeckList();
		
		GameObject.Find("Menu Header").transform.FindChild("LabelTitle").GetComponentInChildren<SpriteText>().Text = title;
		GameObject.Find("Menu Header").transform.FindChild("LabelSubTitle").GetComponentInChildren<SpriteText>().Text = Translations.GetString(1145); // deck
	}
	void Awake()
	{
		// Reposition items a bit closer to each other on iPhone5 to make them
		// nicer to press with your thumb on the wider screen
		if (MainSupport.IsIphone5)
		{
			scrollList.viewableArea = new Vector2(26.66667f, 40.9f); // depending on the size of the item list bg graphic and the layout on iPhone5
			scrollList.transform.position = new Vector3(0f, -7f, 0f);
		}
	}
	
	// called by clicking an item in deck list when in DeckManagement mode
	public void DelegateEditDeck(int deckId)
	{
		// deckId is the deck's save slot, taken from the list button's data.
		DeckEditor deckEditor = (FindObjectOfType(typeof (DeckEditor)) as DeckEditor);
		deckEditor.SelectedSymbol = deckId;

		GlobalUIController cont = GameObject.FindGameObjectWithTag("GlobalUIController").GetComponent<GlobalUIController>() as GlobalUIController;
		cont.buttonDeckManagerEditDeck();
	}

	
	public void AddDeckToList(int symbol, string name, int cards, int matches, bool prefabLight)
	{
		// Example: 29 cards makes deckOk false, so the count text gets the red colour prefix; 30
		// or more keeps the default colour.
		bool deckOk = (cards >= 30);
		
		string deckCards = string.Empty;
		
		// if the amount of cards is under 30, the text is red.
		if ( ! deckOk)
		{
			deckCards += Color.red.ToString();
		}
		deckCards += Translations.GetString(1084, cards);
		
		GameObject listItemPrefab = prefabLight ? listItemPrefabLight : listItemPrefabNormal;
		
		GameObject go = (GameObject)GameObject.Instantiate(listItemPrefab, new Vector3(0, 0, -0.1f), Quaternion.identity) as GameObject;
		DeckListItem li = go.GetComponent<DeckListItem>() as DeckListItem;
		li.SetSymbol(symbol);
		li.SetDeckName(name.ToUpper());
		li.SetDeckCards(deckCards);
		li.SetDeckMatches(string.Empty);
		
		UIButton listButton = go.GetComponentInChildren<UIButton>() as UIButton;
		// The save slot is kept on the button so ListButtonPressed can pass it to the select
		// delegate.
		listButton.data = symbol;
		listButton.AddValueChangedDelegate(ListButtonPressed);
		
		scrollList.AddItem(go);

	}
	
	public void LoadDecksFromCardStorage(DelegateSelectDeck del)
	{
		List<DeckData> decks = CardStorage.Instance.GetDeckList();
		
		// Flipped after each deck, so rows alternate normal, light, normal, starting with normal.
		bool prefabLight = false;
		
		foreach (DeckData deck in decks)
		{
			
			string heroName = string.Empty;
			Card hero = CardStorage.Instance.GetCard(deck.heroId);
			if (hero != null)
			{
				heroName = Translations.GetString(hero.NameKey);
			}
			
			// Example: entries with counts 3, 3 and 2 give 8 cards.
			int amountOfCards = 0;
			foreach (CardCountData countdata in deck.cards)
			{
				amountOfCards += countdata.count;
			}
			
			
			// The save slot doubles as the symbol index; if the hero card is not found, the name
			// stays empty.
			AddDeckToList(deck.saveSlot, heroName, amountOfCards, 0, prefabLight);
			prefabLight = ! prefabLight;
		}
		
		SetDelegateSelectDeck(del);
	}
	
	
	public void LoadDeckList()
	{
		string levelname = Application.loadedLevelName;
		
		// Any other scene name builds no list and leaves the delegate unchanged.
		if (levelname == "DeckManagement")
		{
			LoadDecksFromCardStorage(new DelegateSelectDeck(DelegateEditDeck));
		}
		else if (levelname == "DeckSelection")
		{
			// A single-player start is checked before a friendly match; only if neither flag is
			// set is a quickmatch handler built. Only the quickmatch handler gets AIMatchTimer,
			// and only the friend handler gets GameCode.
			if (SinglePlayerGame.gameStarted)
			{
				title = Translations.GetString(1149);
				deckSelectHandler = new SPMatchHandler(
					new System.Action(Starting),
					new System.Action<string>(UpdateLoaderFeedback),
					new System.Action(Cancelled),
					new System.Action<string>(Error)
				);
			}
			else if (FriendMatch.friendlyMatchStarted)
			{
				title = Translations.GetString(1148);
				deckSelectHandler = new FriendMatchHandler(
					new System.Action(Starting),
					new System.Action<string>(UpdateLoaderFeedback),
					new System.Action(Cancelled),
					new System.Action<string>(Error),
					new System.Action<int>(GameCode)
				);
			}
			else
			{
				title = Translations.GetString(1144);
				deckSelectHandler = new QuickMatchHandler(
					new System.Action(Starting),
					new System.Action<string>(UpdateLoaderFeedback),
					new System.Action(Cancelled),
					new System.Action<string>(Error),
					new System.Action<int>(AIMatchTimer)
				);
			}
			
			LoadDecksFromCardStorage(new DelegateSelectDeck(deckSelectHandler.SelectDeck));
		}
	}
	public void ReloadDeckList()
	{
		// Existing items are cleared before rebuilding; in DeckSelection, LoadDeckList also
		// replaces deckSelectHandler with a new instance.
		scrollList.ClearList(true);
		LoadDeckList();
	}
	
	public void SetDelegateSelectDeck(DelegateSelectDeck del)
	{
		delSelectDeck = del;
	}

	/**
	 * @brief When a DeckListItem is clicked, its data is passed to the selected deck delegate.
	*/
	private void ListButtonPressed(IUIObject uiObject)
	{
		UIButton button = uiObject as UIButton;		
		// button.data holds the save slot set in AddDeckToList.
		int index = (int)button.data;
		
		if (delSelectDeck != null)
		{
			delSelectDeck(index);
		}
		else
		{
			Debug.Log("DeckScrollList: Missing DelegateSelectDeck!");
		}
	}
	
	private void Starting()
	{
		loader = LoaderIcon.Instantiate();
		// The loader's cancel button calls Cancel on the current handler.
		loader.EnableCancelButton(new DelegateLoaderCancel(deckSelectHandler.Cancel));
	}
	
	private void UpdateLoaderFeedback(string text)
	{
		loader.SetFeedbackText(text);
	}
	
	private void Cancelled()
	{
		// Stops a pending AI timer so it cannot fire after the search has ended.
		CancelInvoke("StartAIMatch");
		if (readyToStartAgainstAI)
		{
			EventReporter.ReportEvent("ONLINE_MATCH_AGAINST_FAKE_OPPONENT");
			MessageCreator._StartedAIMatchMessage(StartedAIMatchReply);
		}
		else
		{
			RemoveLoader();
		}
		SetFriendCodeVisible(false);
	}

	private void Error(string error)
	{
		CancelInvoke("StartAIMatch");
		
		// The translated error stays readable on the loader for the 1.5 seconds before
		// RemoveLoader destroys it.
		error = MainSupport.TranslationFromError(error);
		loader.SetFeedbackText(error);
		
		SetFriendCodeVisible(false);
		RemoveLoader();
	}
	
	private void AIMatchTimer(int waitTime)
	{
		if (SaveManager.UseOnlineAI)
		{
			// waitTime is in seconds; nothing is scheduled while online AI is off.
			Invoke("StartAIMatch", waitTime);
		}
	}
	
	private void GameCode(int code)
	{
		friendGameCode.Text = code.ToString();
		SetFriendCodeVisible(true);		
	}
	
	private void SetFriendCodeVisible(bool visible)
	{
		friendGameCode.transform.parent.gameObject.SetActiveRecursively(visible);
	}
	
	private void RemoveLoader()
	{
		scrollList.controlIsEnabled = true;
		StartCoroutine(DelayRemoveLoader());
	}
	
	private IEnumerator DelayRemoveLoader()
	{
		yield return new WaitForSeconds(1.5f);
		// The loader may already be gone when the delay ends, so it is checked before being
		// destroyed.
		if (loader != null && loader.gameObject != null)
		{
			Destroy(loader.gameObject);
		}
		loader = null;
	}
	
	private IEnumerator DelayStateChange(SM_EVENTS trigger)
	{
		// The AI timer is cancelled before the two-second wait so StartAIMatch cannot fire during
		// the transition.
		CancelInvoke("StartAIMatch");
		yield return new WaitForSeconds(2f);
		StateMachine.Trigger(trigger);
	}
	
	private void StartAIMatch()
	{
		// Must be set before Cancel so that any later Cancelled callback takes the AI path.
		readyToStartAgainstAI = true;
		deckSelectHandler.Cancel();
		UpdateLoaderFeedback(Translations.GetString(1344));
	}
	
	private void StartedAIMatchReply(string error, GarbeRio.Extraordinaries.Server.InitPlayerData playerData)
	{
		if (error != null)
		{
			// Clearing the flag first makes Cancelled close the loader instead of sending the AI
			// request again.
			readyToStartAgainstAI = false;
			Cancelled();
			return;
		}
		if (currentState == QUICKMATCH_STATE.READY_TO_START)
		{
			return;
		}

		// The returned player data is stored globally before the switch to the online AI game.
		MainSupport.playerNick = playerData.name;
		MainSupport.playerRating = playerData.rating;
		MainSupport.MyData = playerData;
		
		StartCoroutine(DelayStateChange(SM_EVENTS.OnlineAIGame));
	}
}
