/*
 * Lets a new player pick one of four starter factions, each shown as a hero mini card, and asks
 * the server for that faction's default deck. Start builds the faction list and buttons.
 * SelectFaction updates the texts and moves a rotating highlight to the picked card. The choose
 * button sends the request and shows a loader. On success the deck is saved, CardStorage is set up
 * with the returned card pool and that single deck, and two seconds later the state machine moves
 * on; on error the loader shows a message and is removed after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GameEngine.AssetBundling;

public class DefaultDeckSelection : MonoBehaviour
{
	public SpriteText factionName;
	public SpriteText factionDescription;
	public PackedSprite buttonEffectPrefab;
	public LoaderIcon loaderPrefab;
	
	private LoaderIcon loader;
	
	private List<FactionData> factions = new List<FactionData>();
	private Transform buttonEffect = null;
	/// <summary>
	/// Index into factions; starts at 0, which Start also selects.
	/// </summary>
	private int selectedDeckIndex = 0;
	private UIButton chooseDeckButton;
	
	void Start()
	{
		Transform chooseDeck = transform.FindChild("ChooseDeckButton");
		chooseDeckButton = chooseDeck.GetComponent<UIButton>() as UIButton;
		chooseDeckButton.SetValueChangedDelegate(ChooseDeckButtonPressed);
		
		factions.Add(new FactionData(13, Translations.GetString(1223), Translations.GetString(1508), GameConstants.Faction.MYSTICS));
		factions.Add(new FactionData(62, Translations.GetString(1224), Translations.GetString(1509), GameConstants.Faction.COVENANT));
		factions.Add(new FactionData(47, Translations.GetString(1225), Translations.GetString(1511), GameConstants.Faction.ALCHEMISTS));
		factions.Add(new FactionData(65, Translations.GetString(1226), Translations.GetString(1510), GameConstants.Faction.UBERMEN));

		for (int i = 0, length = factions.Count; i < length; i++)
		{
			FactionData data = factions[i];
			Card hero = CardManager.GetCopyOfCard(data.HeroId);
			
			GameObject go = CardToPrefab.GetMiniCardInstanceForMenus(hero, true, true);
			go.transform.parent = transform;
			
			// Needs children named FactionButtonPos1 to FactionButtonPos4, in the same order as
			// the faction list.
			Vector3 pos = transform.FindChild("FactionButtonPos" + (i+1)).position;
			
			go.transform.position = pos;
			// The highlight sits one unit further along z than the card.
			data.Position = new Vector3(pos.x, pos.y, pos.z+1);
			
			UIButton button = go.GetComponent<UIButton>() as UIButton;
			button.data = i; // save index of faction data list
			button.SetValueChangedDelegate(ButtonPressed);
		}
		// Selecting faction 0 also creates buttonEffect, which Update then rotates every frame.
		SelectFaction(0);
		
	}
	
	void Update()
	{
		// Turns 200 degrees per second about the back axis.
		buttonEffect.Rotate(Vector3.back * Time.deltaTime * 200);
	}
	
	public void SelectFaction(int index)
	{
		selectedDeckIndex = index;
		FactionData data = factions[index];
		factionName.Text = data.Name;
		factionDescription.Text = data.Description;
		ActivateButtonEffect(index);
	}
	
	public void ActivateButtonEffect(int index)
	{
		// The highlight is instantiated once and only moved after that.
		if (buttonEffect == null)
		{
			PackedSprite effect = (PackedSprite)Object.Instantiate(buttonEffectPrefab);
			buttonEffect = effect.transform;
		}
		
		buttonEffect.position = factions[index].Position;
	}
	
	private void ButtonPressed(IUIObject iuiObject)
	{
		UIButton button = (UIButton)iuiObject;
		int index = (int)button.data;
		
		SelectFaction(index);
	}
	
	private void ChooseDeckButtonPressed(IUIObject iuiObject)
	{
		int heroId = factions[selectedDeckIndex].HeroId;
		
		MessageCreator._ChooseDefaultDeck(DefaultDeckDelegate, heroId);
		
		// The reply delegate uses this loader, both to show an error and to be removed.
		loader = (LoaderIcon)Object.Instantiate(loaderPrefab, new Vector3(0f, 0f, -10f), Quaternion.identity);
		loader.SetFeedbackText(Translations.GetString(1050));
	}
	
	public void DefaultDeckDelegate(string error, DeckData deck, List<CardCountData> cardPool)
	{
		if (error != null)
		{
			Debug.Log(error);
			loader.SetFeedbackText(Translations.GetString(1305));
			RemoveLoader();
			return;
		}
		
		EventReporter.ReportEvent("NEW_ACCOUNT_CHOSE_DECK", false, false, "Deck Name", CardManager.GetCopyOfCard(deck.heroId).Name);
		
		// The deck is saved locally and then becomes the only deck in CardStorage.
		SaveManager.SaveDeck(deck);
		
		List<DeckData> decks = new List<DeckData>();
		decks.Add(deck);
		CardStorage.Instance.InitializeCards(cardPool, decks);
		
		ProceedToMainMenu();
	}
	
	private void RemoveLoader()
	{
		StartCoroutine(DelayRemoveLoader());
	}
	
	private IEnumerator DelayRemoveLoader()
	{
		yield return new WaitForSeconds(2);
		Destroy(loader.gameObject);
		loader = null;
	}
	
	private void ProceedToMainMenu()
	{
		StartCoroutine(DelayStateChange());
	}
	
	private IEnumerator DelayStateChange()
	{
		yield return new WaitForSeconds(2);
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
