/*
 * Shows each player's discard pile as a strip of card buttons that slides on and off screen and
 * pages through eight cards at a time. Graveyard events keep two per-player lists of card
 * GameObjects in step with each player's graveyard. UI-mode changes from MainGameUIController
 * choose which list is shown. The field activeGOs points at the displayed list: animateCards lays
 * it out, and the paging methods move the mover transform and switch renderers on or off by index.
 * GameStartingHandler must run before the mode and graveyard handlers, because it sets localPlayer
 * and opposingPlayer, which they read.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;
using System.Collections.Generic;

/// <summary>
/// Utilities for discard pile touch areas
/// </summary>
public class DiscardTouchManager : MonoBehaviour
{
	
	/// <summary>
	/// Its x size sets the card spacing in animateCards. It stays null until GameStartingHandler
	/// runs, and until then the spacing is 0, which is then raised to cardWidth/3.
	/// </summary>
	private BoxCollider touchArea;
	
	public GameObject CardStatPrefab;
	
	private Player localPlayer;
	private Player opposingPlayer;
	
	public float timeToMoveOffscreen;
	/// <summary>
	/// hiddenPosition is the object's starting position; visiblePosition is the same point with x
	/// moved to -12.75.
	/// </summary>
	private Vector3 visiblePosition;
	private Vector3 hiddenPosition;
	private float selectedCardPreviousDepth;
	
	/// <summary>
	/// playerGOs maps LocalPlayerID to p1gos and every other ID to p2gos. activeGOs aliases one of
	/// the two lists, and the code compares it against them by reference.
	/// </summary>
	private List<GameObject> p1gos = new List<GameObject>();
	private List<GameObject> p2gos = new List<GameObject>();
	private List<GameObject> activeGOs = new List<GameObject>();
	
	private Color backgroundColor;
	
	// Pagination vars
	private Vector3 GOinvisiblePosition = new Vector3(250.0f, 0, 0);
	private List<GameObject> targetingHighlights = new List<GameObject>(8);
	public GameObject targetingHighlightPrefab;
	public Transform mover;
	public Transform CardHolder;
	/// <summary>
	/// 7.8 is both the largest gap between cards and the gap left after the selected card;
	/// cardWidth/3 = 2.6 is the smallest gap and also the step used by GetPositionForCardItem.
	/// </summary>
	private const float cardWidth = 7.8f;
	private const float cardHeight = 7.8f;
	protected float yOffset = 0.5f;
	protected int cardItemsOnPage = 8;
	/// <summary>
	/// Index of the card a page jump aims at; MoveRight sets it to the first index of the new page.
	/// </summary>
	private int selectedIndex;
	/// <summary>
	/// Zero-based page shown in the strip, kept within 0..GetLastPage() by the callers that go
	/// through ClampPage.
	/// </summary>
	protected int currentPage;
	
	public UIButton buttonScrollLeft;
	public UIButton buttonScrollRight;
	
	public SpriteText labelDiscard;
		
	protected virtual void Awake()
	{
		// Cards are parented to mover. Putting mover under this object lets the slide-in and
		// slide-out move the cards along with the background, while paging moves only mover.
		mover.parent = this.gameObject.transform;
	}
	
	void Start()
	{
		Game.Instance.GameStarting += GameStartingHandler;
		hiddenPosition = this.gameObject.transform.position;
		visiblePosition = hiddenPosition;
		
		// show the discard off to the side
		visiblePosition.x = -12.75f;
		// Create necessary number of target arrows
		for(int targetCount = 0; targetCount < targetingHighlights.Count; targetCount++)
		{
			targetingHighlights.Add(Instantiate(targetingHighlightPrefab) as GameObject);
			targetingHighlights[targetCount].active = false;
		}
		backgroundColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		MainGameUIController.Instance.SelectedCardChangedEvent += UpdateCardSelection;
		
		// Both scroll buttons share one delegate, and the Data string set here is what
		// MoveButtonInput compares to pick the direction.
		buttonScrollLeft.SetInputDelegate(MoveButtonInput);
		buttonScrollLeft.Data = "left";
		buttonScrollRight.SetInputDelegate(MoveButtonInput);
		buttonScrollRight.Data = "right";
		
		yOffset = 0;
		
		SetBarLabel(false);
		
		// With no cards, GetLastPage returns 0 and currentPage is 0, so both scroll buttons start
		// disabled.
		SetScrollButtonAvailability();
	}
	
	void GameStartingHandler()
	{
		// register for events to manage the discard piles
		localPlayer = Game.Instance.LocalPlayer;
		opposingPlayer = Game.Instance.OpposingPlayer;
		// Both players feed the same handlers, which use the playerID argument to find the right
		// list.
		localPlayer.CardAddedToGraveyardEvent += DiscardedCard;
		localPlayer.CardRemovedFromGraveyardEvent += RemovedCard;
		localPlayer.DiscardPileUpdated += OrderUpdated;
		opposingPlayer.CardAddedToGraveyardEvent += DiscardedCard;
		opposingPlayer.CardRemovedFromGraveyardEvent += RemovedCard;
		opposingPlayer.DiscardPileUpdated += OrderUpdated;
		Game.Instance.TurnChangedEvent += TurnChangeUpdate;
		
		MainGameUIController.UIModeChanged += HandleUIModeChanged;
	
		touchArea = this.gameObject.GetComponent<BoxCollider>();
		
		// Any card drag that ends reruns the layout, so the pile cards return to their slots.
		IfMainGameCard.DragStopped += AnimateCards;
		
		// In REMOTE, FRIEND_MATCH and LOCAL_AI games the strip starts on the local player's pile,
		// and TurnChangeUpdate never switches it. In other game types it starts on the pile of the
		// player whose turn it is.
		if(Game.Instance.Type == Game.GameType.REMOTE ||
					Game.Instance.Type == Game.GameType.FRIEND_MATCH ||
					Game.Instance.Type == Game.GameType.LOCAL_AI)
		{
			activeGOs = playerGOs(Game.Instance.LocalPlayerID);	
		} else
		{
			activeGOs = playerGOs(Game.Instance.PlayerIDWithTurn);
		}
	}
	
	// MonoBehavior callback
	void OnDisable()
	{	
		// Each unsubscription is guarded by a null check on its source, so this can run when a
		// singleton is gone or before GameStartingHandler has set the players.
		if(Game.Instance != null)
		{
			Game.Instance.TurnChangedEvent -= TurnChangeUpdate;
			Game.Instance.GameStarting -= GameStartingHandler;
			if(Game.Instance.Type == Game.GameType.LOCAL_VS_AI)
			{	
				opposingPlayer.CardAddedToGraveyardEvent -= DiscardedCard;
			}
		}
		if(MainGameUIController.Instance != null)
		{
			MainGameUIController.Instance.SelectedCardChangedEvent -= UpdateCardSelection;
		}
		if(localPlayer != null)
		{
			localPlayer.CardRemovedFromHandEvent -= DiscardedCard;
			localPlayer.CardAddedToGraveyardEvent -= DiscardedCard;
			localPlayer.DiscardPileUpdated -= OrderUpdated;
		}
		if(opposingPlayer != null)
		{
			opposingPlayer.DiscardPileUpdated -= OrderUpdated;
		}
		
		MainGameUIController.UIModeChanged -= HandleUIModeChanged;
		IfMainGameCard.DragStopped -= AnimateCards;
	}
	
	/// <summary>
	/// The first switch opens the pile for the incoming mode. The second closes or swaps out the
	/// pile of the outgoing mode. Leaving ZOOMED_CARD_VIEW returns early, so the pile keeps its
	/// state after the zoomed view closes. Example: going from DISCARD_PILE to ENEMY_DISCARD_PILE
	/// first opens the enemy pile. It then calls SwitchPlayerDiscard(false, local, ...), which
	/// takes the button-swap branch, and finally hides the local player's objects.
	/// </summary>
	void HandleUIModeChanged(MainGameUIController.UI_MODE newMode,
							 MainGameUIController.UI_MODE oldMode)
	{
		if(newMode == oldMode)
			return;
		
		// no changes when out of inspect mode
		if(oldMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW)
			return;
		
		// new mode is the new discard size/position, old states need to be cleaned up
		switch(newMode)
		{
		case MainGameUIController.UI_MODE.CARD_INSPECT:
			// cancel discard open
			playerDiscardOpen = false;
			enemyDiscardOpen = false;
			
			// Slides the strip off screen. Once the slide time has passed, Invoke calls the
			// parameterless SetGOsInactive, which hides every list except the one activeGOs points
			// at.
			iTween.MoveTo(gameObject, hiddenPosition, timeToMoveOffscreen);
			
			Invoke("SetGOsInactive", timeToMoveOffscreen);
			break;
		case MainGameUIController.UI_MODE.DISCARD_PILE:
			SwitchPlayerDiscard(true, localPlayer.PlayerID, newMode, oldMode);
			break;
		case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
			SwitchPlayerDiscard(true, opposingPlayer.PlayerID, newMode, oldMode);
			break;
		// Entering the zoomed view returns before the second switch, so the previous pile is not
		// closed.
		case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
			return;
		}
		switch(oldMode)
		{
		case MainGameUIController.UI_MODE.DISCARD_PILE:
			SwitchPlayerDiscard(false, localPlayer.PlayerID, newMode, oldMode);
			SetGOsInactive(localPlayer.PlayerID);
			break;
		case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
			SwitchPlayerDiscard(false, opposingPlayer.PlayerID, newMode, oldMode);
			SetGOsInactive(opposingPlayer.PlayerID);
			break;
		case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
			break;
		}
	}
	
	// Callback methods for graveyard changes
	void DiscardedCard(Player.PLAYER_ID playerID, Card card)
	{		
		// A null card is ignored.
		if(card == null)
			return;
		
		// This local variable shadows the field and holds the list for the discarding player.
		List<GameObject> activeGOs = playerGOs(playerID);
		// A fresh copy of the card is fetched by class and ID. For creatures, the discarded card's
		// abilities and effects are cleared and replaced with the copy's, so the pile shows the
		// card's base abilities.
		Card origCard = CardManager.GetCopyOfCard(Game.Instance, card.CardClass, card.CardID, playerID);
		if(card is Creature)
		{
			
			card.ClearAllAbilitiesAndEffects();
			card.CopyAbilitiesFrom(origCard);
		}
		activeGOs.Add(CreateCardGameObject(card));
		
		// This is a reference comparison: the layout reruns only when the card joined the pile
		// currently displayed.
		if(activeGOs == this.activeGOs)
		{
			StopCoroutine("animateCards");
			StartCoroutine(animateCards());
		}
		
		// If exactly one pile is open, activeGOs is pointed at it again and its renderers are
		// re-enabled, including the new card that CreateCardGameObject created hidden.
		if(playerDiscardOpen && !enemyDiscardOpen)
		{
			RefreshActiveGOs(localPlayer.PlayerID);
		}
		else if (enemyDiscardOpen && !playerDiscardOpen)
		{
			RefreshActiveGOs(opposingPlayer.PlayerID);
		}
		
		SetScrollButtonAvailability();
	}
	
	void RemovedCard(Player.PLAYER_ID playerID, Card card)
	{
		if(card == null)
			return;
		
		RemoveCardGo(playerID, card);
	}
	
	/// <summary>
	/// Removes the card game object from the correct list.
	/// </summary>
	void RemoveCardGo(Player.PLAYER_ID playerID, Card card)
	{
		// The highlights are detached first, so destroying a card object does not take a highlight
		// parented under it down too.
		targetingHighlights.ForEach ((x) => {
			x.transform.parent = null;
		});
		
		// Removing from the list inside foreach is allowed only because break follows at once.
		// Advancing the enumerator after the list changes would throw.
		foreach(GameObject go in playerGOs(playerID))
		{
			IfCard cardIF = go.GetComponent<IfCard>();
			if(cardIF.Card == card)
			{
				Destroy(go);
				playerGOs(playerID).Remove(go);
				
				
				RefreshActiveGOs(playerID);
				
				break;
			}
		}
		StartCoroutine(animateCards());
	}
					
	IEnumerator animateCards () 
	{
		// The layout waits until the end of the frame, so list edits and selection changes made
		// earlier in the frame are already in place.
		yield return new WaitForEndOfFrame();
    	Vector3 position = Vector3.zero;
		Card selectedCard = MainGameUIController.Instance.SelectedCard();
		
		// last card selected, don't space out the cards
		bool lastOneSelected = false;
		bool canPlayCardForFree = false;
		bool canDeployUnusually = false;
		
		// If the selected card is the last one, no extra gap is needed after it.
		if(NumberOfCards() > 0)
		{
			GameObject lastInArray = activeGOs[NumberOfCards()-1];
			if(lastInArray.GetComponent<IfCard>().Card == selectedCard)
			{
				lastOneSelected = true;
			}
		}
		bool isOnTable = false;
		// A selected creature with a HostNode is on the table, not in this pile, so it gets no gap
		// in the layout.
		if(selectedCard is Creature && (selectedCard as Creature).HostNode != null)
		{
			isOnTable = true;
		}
		float spacing;
		if(touchArea != null && selectedCard != null && !lastOneSelected && !isOnTable)
		{
				// With a selected card in the pile, two card widths are reserved and the other
				// cards share the rest. Example: a 40-wide area holding 6 cards gives (40 -
				// 15.6)/4 = 6.1. Without a selection it gives (40 - 7.8)/5 = 6.44. If the divisor
				// is 0 and the numerator is positive, float division gives infinity, and the cap
				// below turns that into cardWidth.
				spacing = (touchArea.size.x - cardWidth*2)/(NumberOfCards()-2);
		}
		else if (touchArea != null)
		{
			spacing = (touchArea.size.x - cardWidth)/(NumberOfCards()-1);
		}
		else
		{
			spacing = 0;
		}
		// cap maximum spacing
		if( spacing > cardWidth)
			spacing = cardWidth;
		
		 // 1/3rd of card (2.6) is minimum
		 if(spacing < cardWidth/3)
			spacing = cardWidth/3;
		
		// start center of first card
		position.x += cardWidth/2;
		// z starts at 1 and drops by one per card, so each card sits at a lower local z than the
		// one before, which sets the stacking order.
		position.z = 1.0f;
		
		targetingHighlights.ForEach ((x) => {
			x.active = false;
		});
		
		// set the card's next position
		int iHL = 0;
		foreach(GameObject go in activeGOs)
		{
			UIButton button = go.GetComponent<UIButton>();
			Card card = go.GetComponent<IfCard>().Card;
			// A card being dragged is not moved, but it still takes its slot, so the cards after
			// it keep their places.
			if(button.IsDragging == false)
			{
				button.isDraggable = false;
				button.CancelFinished();
				
				if(canPlayCardForFree || (card is Creature && canDeployUnusually))
				{
					targetingHighlights[iHL].transform.parent = go.transform;
					targetingHighlights[iHL].transform.localPosition = new Vector3(0.0f, 0.0f, -0.05f);
					targetingHighlights[iHL].active = false;
					iHL++;
				}
				
				// The selected card is raised by cardHeight/10 = 0.78 and pulled 2 toward negative
				// z. The +2 applied further down in the same pass cancels the z shift on its
				// transform.
				if(card == selectedCard)
				{
					position.y = cardHeight/10;
					go.transform.localPosition += new Vector3(0, 0, -2f);
					button.isDraggable = false;
				}
				// Each card eases to its slot in local space over 0.7 seconds, so the targets are
				// relative to mover.
				iTween.MoveTo(go, iTween.Hash( "position", position,
												   "time", 0.7f, "islocal", true, "easetype",iTween.EaseType.easeOutQuart));
			}
			position.z--;
						
			// correct selected card's position and change positions for future cards
			if(card == selectedCard)
			{
				// After the selected card, the next card starts a full cardWidth away, so the
				// selected card is not overlapped, and the raise is cleared.
				position.x += cardWidth;
				position.y = 0;
				go.transform.localPosition += new Vector3(0, 0, 2f);
			}
			else
			{
				position.x += spacing;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Any turn change clears the selection and plays the start or end sound, depending on whose
	/// turn begins.
	/// </summary>
	void TurnChangeUpdate(Player.PLAYER_ID playerID)
	{
		MainGameUIController.Instance.DeselectAll();
		if(playerID == Game.Instance.LocalPlayerID)
		{
			AudioManager.Instance.PlaySfx(SFX.TurnStart);
		}
		else
		{
			AudioManager.Instance.PlaySfx(SFX.TurnEnd);
		}
		if(Game.Instance.Type == Game.GameType.REMOTE ||
					Game.Instance.Type == Game.GameType.FRIEND_MATCH ||
					Game.Instance.Type == Game.GameType.LOCAL_AI)
		{
			return;
		}
		RefreshActiveGOs(playerID);
	}
	
	GameObject CreateCardGameObject (Card card)
	{
		// The new card is placed under mover, marked as discarded, and parked hidden off to the
		// side at x = 2 × orthographicSize (10 for a size of 5). It stays there until a refresh
		// shows it and animateCards slides it in.
		GameObject go = CardToPrefab.GetUIButtonInstance(card);
		go.name = "Discard Pile Card";
		go.transform.parent = mover;
		// put it at the middle of the deck
		go.transform.localPosition = Vector3.zero;
		IfMainGameCard ifCard = go.GetComponent<IfMainGameCard>();
		ifCard.Card = card;
		//disable card so it doesn't appear before the animation
		ifCard.IsDiscarded = true;
		go.transform.localPosition = new Vector3(Camera.main.orthographicSize * 2.0f, 0, -5);
		EnableRenderer(go, false);
		return go;
	}
	
	void AnimateCards()
	{
		StartCoroutine(animateCards());
	}
	
	public void UpdateCardSelection(IfCard card)
	{
		StartCoroutine(animateCards());
	}
	
	List<GameObject> playerGOs(Player.PLAYER_ID playerID)
	{
		// Any ID that is not LocalPlayerID, including an unexpected one, maps to p2gos.
		if(playerID == Game.Instance.LocalPlayerID)
			return p1gos;
		else
			return p2gos;
	}
	
	/// <summary>
	/// Choses when to place the correct player's discard pile in view
	/// </summary>
	/// <param name="playerID">ID of the player's discard pile to display</param>
	void SwitchPlayerDiscard(bool isNewMode, Player.PLAYER_ID playerID,
							 MainGameUIController.UI_MODE newMode,
							 MainGameUIController.UI_MODE oldMode)
	{
		// When isNewMode is true, the pile of playerID opens and slides in. The background turns
		// blue for the local pile and red for the opponent's. If there are more than eight cards,
		// the strip jumps to the page holding the last card. Example: 13 cards give index 12, and
		// IndexIsOnPage(12) is 1.
		if (isNewMode)
		{
			discardHidden = false;
			
			if (playerID == localPlayer.PlayerID)
			{	
				RefreshActiveGOs(playerID);
				
				backgroundColor = new Color(0.1f, 0.8f, 1.0f, 1.0f);
				SetBarLabel(false);
				playerDiscardOpen = true;
				enemyDiscardOpen = false;
			}
			else
			{	
				RefreshActiveGOs(playerID);
				
				backgroundColor = new Color(1.0f, 0.2f, 0.1f, 1.0f);
				SetBarLabel(true);
				playerDiscardOpen = false;
				enemyDiscardOpen = true;
			}
			
			StopCoroutine("animateCards");
			StartCoroutine(animateCards());
		
			if (NumberOfCards() > cardItemsOnPage)
			{	 
				selectedIndex = NumberOfCards() - 1;
				ResetCardPositions(selectedIndex);
				MoveListToPage(IndexIsOnPage(selectedIndex), true, false, false);
			}
		
			iTween.MoveTo(gameObject, visiblePosition, timeToMoveOffscreen);
		}
		else
		{
			//removing with button
			if (oldMode == MainGameUIController.UI_MODE.DISCARD_PILE &&
				newMode == MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE)
			{
				RefreshActiveGOs(opposingPlayer.PlayerID);	
				
				if (NumberOfCards() > cardItemsOnPage)
				{	
					selectedIndex = NumberOfCards() - 1;
					MoveListToPage(IndexIsOnPage(selectedIndex), true, false, false);
				}
				else
				{
					ResetPagePosition(false);
				}
				discardHidden = false;
				backgroundColor = new Color(1.0f, 0.2f, 0.1f, 1.0f);
				SetBarLabel(true);
				playerDiscardOpen = false;
				enemyDiscardOpen = true;
			}
			else
			if (newMode == MainGameUIController.UI_MODE.DISCARD_PILE &&
				oldMode == MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE)
			{
				RefreshActiveGOs(localPlayer.PlayerID);	
				
				if (NumberOfCards() > cardItemsOnPage)
				{	
					selectedIndex = NumberOfCards() - 1;
					MoveListToPage(IndexIsOnPage(selectedIndex), true, false, false);
				}
				else
				{
					ResetPagePosition(false);
				}
				discardHidden = false;
				backgroundColor = new Color(0.1f, 0.8f, 1.0f, 1.0f);
				SetBarLabel(false);
				playerDiscardOpen = true;
				enemyDiscardOpen = false;
			}
			//closing
			else if (!discardHidden)
			{
				Clean();
				RefreshActiveGOs(playerID);	
			
				iTween.MoveTo(gameObject, hiddenPosition, timeToMoveOffscreen);
				
				Invoke("SetGOsInactive", timeToMoveOffscreen);
			
				MoveListToPage(0, true, false, false, false);
			
				discardHidden = true;
				playerDiscardOpen = false;
				enemyDiscardOpen = false;
			}
		}
		
		// The chosen colour is applied on every path, so a swap or close also retints the
		// background.
		PackedSprite backgroundGO = (PackedSprite)gameObject.transform.FindChild("Discard Background").GetComponent<PackedSprite>();
		if(backgroundGO != null)
			backgroundGO.SetColor( backgroundColor );
		SetScrollButtonAvailability();
	}
	
	/// <summary>
	/// Refuses to switch activeGOs away from the pile that is open. Local AI game types compare
	/// against the fixed P1 and P2 IDs, and other types compare against the local and opposing
	/// players. Otherwise it hides the other player's objects and points activeGOs at this player's
	/// list. It then turns every card's renderer on; the paging code turns off-page cards back off.
	/// </summary>
	void RefreshActiveGOs(Player.PLAYER_ID playerID)
	{
		if(Game.Instance.Type == Game.GameType.LOCAL_AI ||
			Game.Instance.Type == Game.GameType.LOCAL_VS_AI)
		{
			if(enemyDiscardOpen && playerID == Player.PLAYER_ID.P1)
			{	
				return;
			}
			else if (playerDiscardOpen && playerID == Player.PLAYER_ID.P2)
			{
				return;
			}
		}
		else
		{
			if(enemyDiscardOpen && localPlayer.PlayerID == playerID)
			{
				return;
			}
			else if (playerDiscardOpen && opposingPlayer.PlayerID == playerID)
			{
				return;
			}
		}
		
		if(playerID == localPlayer.PlayerID)
		{
			SetGOsInactive(opposingPlayer.PlayerID);
		}
		else
		{
			SetGOsInactive(localPlayer.PlayerID);
		}
		activeGOs = playerGOs(playerID);
		
		foreach(GameObject go in activeGOs)
		{
			EnableRenderer(go, true);
			go.transform.parent = mover;
		}
	}
	
	/// <summary>
	/// Reorders the list by CardID to match the graveyard and then reverses it. Example: graveyard
	/// [A, B, C] with list [C, A, B] becomes [A, B, C] after the loop, and [C, B, A] after the
	/// reverse.
	/// </summary>
	void OrderUpdated(Player.PLAYER_ID playerID)
	{
		List<GameObject> list = playerGOs(playerID);
		
		int index = 0;
		// sort the go list to match the actual graveyard order
		foreach(Card card in Game.Instance.PlayerWithID(playerID).Graveyard.cards)
		{
			foreach(GameObject go in list)
			{
				if(card.CardID == go.GetComponent<IfCard>().Card.CardID)
				{
					if(index != list.IndexOf(go))
					{
						list.RemoveAt(list.IndexOf(go));
						list.Insert(index, go);
						break;
						
					}
				}
			}	
			index++;
		}
		// i know, but it's consistent =)
		list.Reverse();
		
		RefreshActiveGOs(playerID);
		
		StartCoroutine(animateCards());
	}
	
	public int NumberOfCards()
	{
		// Returns 0 when activeGOs is null.
		int cards = 0;
		if(activeGOs != null)
			cards = activeGOs.Count;
		return cards;
	}
	
	#region Book paging methods
	
	//book should start on a clean page
	public virtual void Clean()
	{
		// Snaps straight to page 0 and lays out every card in its paging slot.
		selectedIndex = 0;
		MoveListToPage(0, false, true, true);
		ResetCardPositions(0);
	}
	
	public void SetPositionForCardItem(GameObject go, int index)
	{
		Vector3 newPosition = GetPositionForCardItem(index);	
		go.transform.localPosition = newPosition;
	}
	
	public Vector3 GetPositionForCardItem(int index)
	{
		// Paging slot x = 3.9 + index × 2.6. Example: index 8 gives 24.7.
		Vector3 newPosition = new Vector3(cardWidth/2 + index*2.6f, 0, 0);	
		return newPosition;
	}
	
	#region Button controlls
	//EZGUI event style buttons
	public void MoveButtonInput(ref POINTER_INFO ptr)
	{
		// Acts only on release or tap. Any Data value other than "left" scrolls right.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(((IEZDragDrop)ptr.targetObj).Data.Equals("left"))
				MoveLeft();
			else
				MoveRight();
		}
	}
	
	public void SetBarLabel(bool isOpponent)
	{
		// Picks the label text for the opponent's pile or the local player's pile from the
		// translation table.
		if(isOpponent)
			labelDiscard.Text = Translations.GetString(1643);
		else
			labelDiscard.Text = Translations.GetString(1201);
	}
		
	public void SetScrollButtonAvailability()
	{
		int lastPage = GetLastPage();
		
		// With a single page, both scroll buttons end up disabled.
		if( currentPage == lastPage )
			buttonScrollRight.controlIsEnabled = false;
		else
			buttonScrollRight.controlIsEnabled = true;
		
		if( currentPage == 0 )
			buttonScrollLeft.controlIsEnabled = false;
		else
			buttonScrollLeft.controlIsEnabled = true;		
	}
	
	#endregion
public bool IsPageEmpty(int page)
	{	
		// A page is empty when it lies past the last page, because ClampPage then pulls it back
		// down.
		if( ClampPage(page) < page )
			return true;
		else
			return false;
	}
	
	public int GetPage(int changePages)
	{
		int goalPage = currentPage + changePages;
		
		goalPage = ClampPage(goalPage);
		
		return goalPage;
	}
	
	public int GetCurrentPage ()
	{
		return currentPage;
	}
	
	public int ClampPage(int page)
	{
		int lastPage = GetLastPage();
		
		if( page < 0)
			page = 0;
		else if( page > lastPage)
			page = lastPage;
		
		return page;
	}
	
	public int IndexIsOnPage(int index)
	{
		// The index is zero-based, so a full page ends at index 7, 15, and so on. Example: index 7
		// gives 8/8 = 1, and 8 % 8 == 0 takes it back to page 0. Index 8 gives page 1.
		int page =  ( index + 1 ) / cardItemsOnPage;
		
		if( (index + 1) % cardItemsOnPage == 0)
			page--;
		
		page = ClampPage(page);
		
		return page;
	}
	
	public int GetLastPage()
	{
		int items = NumberOfCards();
		// Example: 16 cards give 2, and the exact fit takes it to 1. 17 cards give 2. 0 cards give
		// 0.
		int lastPage = items / cardItemsOnPage;
		
		// full page on last item, -1 because it always returns a page past the pages with content ( blank page )
		if( items % cardItemsOnPage == 0 && lastPage > 0)
			lastPage--;
		
		return lastPage;
	}
	
	public void ResetCardPositions( int startIndex )
	{
		int lastIndex = NumberOfCards();
		
		// Snaps each card from startIndex onward to its paging slot, with no animation.
		for( int i = startIndex; i < lastIndex; i++)
		{
			SetPositionForCardItem(activeGOs[i], i);
		}
	}
	
	public void ResetPagePosition(bool hide)
	{
		selectedIndex = 0;
		ResetCardPositions(0);
		MoveListToPage(0, true, hide, false);
	}
	
	public void MoveLeft()
	{
		int prevPage = GetPage(-1);
		
		// Already on page 0, so nothing happens.
		if( prevPage == currentPage )
			return;
		
		selectedIndex = prevPage * cardItemsOnPage;
		selectedIndex = -1;
		// Passes activeFromCurrentPage so the cards of both pages render during the slide.
		MoveListToPage(GetPage(-1), true, false, true, true);
		
	}
	
	public void MoveRight()
	{
		int nextPage = GetPage(1);
		
		if( nextPage == currentPage )
			return;
		
		selectedIndex = nextPage * cardItemsOnPage;
		MoveListToPage(GetPage(1), true, false, false, true);		
	}
	
	public void MoveListToPage(int page, bool animate, bool hide, bool isLeftMove)
	{
		MoveListToPage(page, animate, hide, isLeftMove, false);
	}
	/// <summary>
	/// Turns on renderers for the target page, or for the whole range between the current and
	/// target pages. It then moves mover so the page's first card lands at the strip's start.
	/// destination.x = -(3.9 + index × 2.6) + 3.9 = -index × 2.6. Example: page 1 gives -20.8. If
	/// the page has no first card, the previous page's first index is used.
	/// </summary>
	public void MoveListToPage(int page, bool animate, bool hide, bool isLeftMove, bool activeFromCurrentPage)
	{
		//Active page
		if(activeFromCurrentPage)
		{
			SetCardItemsActiveOnPages(currentPage, page);
		}
		else
		{
			SetCardItemsActiveOnPage(page);
		}
		
		currentPage = page;

		// if there's no index
		int index = page * cardItemsOnPage;
		if( index >= NumberOfCards() )
			index = (page - 1) * cardItemsOnPage;

		Vector3 destination = Vector3.zero;
		
		if( NumberOfCards() > 0 )
			destination = new Vector3( -GetPositionForCardItem( index ).x + cardWidth/2, 0, 0 );
		
		if( animate )
			MoveListToPosition( destination );
		else
			InstantMoveListToPosition( destination );
		
		SetScrollButtonAvailability();
	}
	
	public void MoveListToPosition(Vector3 pos)
	{
		// When the 0.5-second move ends, iTween sends SetCardItemsActiveOnCurrentPage to this
		// object, which trims rendering to the page it landed on.
		Hashtable args = iTween.Hash( "position", pos, "islocal", true, "time", 0.5f, "oncomplete", "SetCardItemsActiveOnCurrentPage", "oncompletetarget", gameObject );
		iTween.MoveTo(mover.gameObject, args);
	}
	
	public void InstantMoveListToPosition(Vector3 pos)
	{
		mover.localPosition = pos;
	}
	
	public void SetCardItemsActiveOnCurrentPage()
	{
		SetCardItemsActiveOnPage(currentPage);
	}
	
	public void SetCardItemsActiveOnPage(int page)
	{
		// The range is inclusive at both ends and widened by three before and one after. Example:
		// page 1 shows indices 5 through 17, and page 0 shows -3 through 9, which means indices 0
		// through 9.
		int start = page * cardItemsOnPage;
		int end = page * cardItemsOnPage + cardItemsOnPage;

		// Get three items before and one item ahead
		start -= 3;
		end++;

		SetCardItemsActive(start, end, true);
	}	
	
	public void SetCardItemsActiveOnPages(int page1, int page2)
	{
		int start = 0;
		int end = 0;
		
		// Covers both pages whatever the direction, widened by one on each side. Example: pages 0
		// and 1 give -1 through 17.
		if(page1 < page2)
		{
			start = page1 * cardItemsOnPage;
			start -= 1;
			end = page2 * cardItemsOnPage + cardItemsOnPage;
			end += 1;
		}
		else
		{
			start = page2 * cardItemsOnPage;
			start -= 1;
			end = page1 * cardItemsOnPage + cardItemsOnPage;
			end += 1;
		}
		
		SetCardItemsActive(start, end, true);
	}	
	
	public void SetCardItemsActive(int startIndex, int endIndex, bool active)
	{
		int goCount = activeGOs.Count;
		if(goCount == 0)
		{
			return;
		}
		
		// Every card outside the range gets the opposite state, so a call with active true also
		// hides the rest.
		for(int i = 0; i < goCount; i++)
		{
			GameObject tmp_go = activeGOs[i];
			
			if(i >= startIndex && i <= endIndex)
				EnableRenderer(tmp_go, active);
			else
			{
				// set to opposite of active for rest of array
				EnableRenderer(tmp_go, !active);
			}
		}
	}
	
	/// <summary>
	/// Every place that sets these sets the pair with at most one true. RefreshActiveGOs uses them
	/// to refuse showing the other player's pile.
	/// </summary>
	bool discardHidden = true;
	bool playerDiscardOpen = false;
	bool enemyDiscardOpen = false;
	
	/// <summary>
	/// Sets all of the GO renderers to false for both player GO lists
	/// </summary>
	void SetGOsInactive()
	{
			// The displayed list is left alone. This overload has no parameters because Invoke
			// calls it by name.
			if(activeGOs != p1gos)
			{
				foreach(GameObject go in p1gos)
				{
					EnableRenderer(go, false);
					// Hidden cards are also parked far to the right at local x = 250.
					go.transform.localPosition = GOinvisiblePosition;
				}
			}
			if(activeGOs != p2gos)
			{
				foreach(GameObject go in p2gos)
				{
					EnableRenderer(go, false);
					go.transform.localPosition = GOinvisiblePosition;
				}
			}
	}
	
	void SetGOsInactive(Player.PLAYER_ID playerID)
	{
		// The local player's ID selects p1gos and any other ID selects p2gos, matching playerGOs.
		if(playerID == localPlayer.PlayerID)
		{
			foreach(GameObject go in p1gos)
			{
				EnableRenderer(go, false);
				go.transform.localPosition = GOinvisiblePosition;
			}
		}
		else
		{
			foreach(GameObject go in p2gos)
			{
				EnableRenderer(go, false);
				go.transform.localPosition = GOinvisiblePosition;
			}
		}
	}
	
	void EnableRenderer(GameObject go, bool enable)
	{
	    // Recurses through all children, so every sprite in a card's hierarchy is switched, and
	    // objects with no renderer are skipped.
	    foreach (Transform child in go.transform) 
		{
	        EnableRenderer(child.gameObject, enable);
	    }
		
		if(go.renderer != null)
			go.renderer.enabled = enable;
	}

	#endregion
}
