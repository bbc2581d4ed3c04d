/*
 * Keeps one GameObject per card in each player's hand as a child of this object and lays them out
 * in a row across the BoxCollider touch area. Draw, removal, drag-stop and selection events add or
 * destroy card objects in two per-player lists and then start the animateCards coroutine. That
 * coroutine moves every card that is not being dragged, greys out unplayable cards and attaches
 * pooled highlight objects. In LOCAL games the visible list follows the player whose turn it is;
 * other game types always show the local player's list. UI mode changes slide the whole hand
 * offscreen and back.
 */
using GarbeRio.GameEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandTouchManager : MonoBehaviour {
    /// <summary>
    /// Width of one card in local units (7.8). It is the width reserved for the selected card and
    /// also the upper bound on the gap between cards.
    /// </summary>
    private const float cardWidth = 3.9f * 2f;
    private const float cardHeight = 3.9f * 2f;

    /// <summary>
    /// Card objects per player; playerGOs returns p1gos for P1 and p2gos for any other id.
    /// </summary>
    private List<GameObject> p1gos = new List<GameObject>();
    private List<GameObject> p2gos = new List<GameObject>();

    /// <summary>
    /// Points at one of the two lists above, not a copy; DrewCard compares references against it to
    /// decide whether a new card needs a layout pass.
    /// </summary>
    private List<GameObject> activeGOs;

    private BoxCollider touchArea;
    private Player localPlayer;
    private Player opposingPlayer;

    /// <summary>
    /// Both are set in Start: visible is the position at startup, hidden is the same position moved
    /// far to the left.
    /// </summary>
    private Vector3 visiblePosition;
    private Vector3 hiddenPosition;

    private float selectedCardPreviousDepth;

    public GameObject CardStatPrefab;
    public float timeToMoveOffscreen;
    public GameObject targetingHighlightPrefab;
    /// <summary>
    /// Eight highlight objects created once in Start and reparented onto card objects as needed,
    /// never destroyed here.
    /// </summary>
    private List<GameObject> targetingHighlights = new List<GameObject>(8);

    private bool isTutorial = false;

    // Use this for initialization
	void Start () {
        Game.Instance.GameStarting += GameStartingHandler;
        visiblePosition = gameObject.transform.position;
        hiddenPosition = visiblePosition;
        // orthographicSize is half the view height, so with a size of 10 the hidden x is -21.
        hiddenPosition.x = -Camera.main.orthographicSize * 2.1f;

        for (int i = 0; i < 8; ++i) {
            targetingHighlights.Add(Instantiate(targetingHighlightPrefab) as GameObject);
            targetingHighlights[i].SetActive(false);
        }

        // The tutorial subscription is made only if a tutorial is already running at Start;
        // isTutorial records this so OnDisable unsubscribes only in that case.
        if (TutorialManager.GameStarted) {
            TutorialUIController.ShowTargetingHighlightEvent += ShowTargetingHighlightHandler;
            isTutorial = true;
        }

        MainGameUIController.Instance.SelectedCardChangedEvent += UpdateCardSelection;
	}

    /// <summary>
    /// Runs when the game starts. The opponent's hand events are subscribed only in LOCAL games,
    /// because only there is the opponent's hand shown on this device.
    /// </summary>
    private void GameStartingHandler() {
        localPlayer = Game.Instance.LocalPlayer;
        opposingPlayer = Game.Instance.OpposingPlayer;

        localPlayer.CardRemovedFromHandEvent += RemoveCardGo;
        if (Game.Instance.Type == Game.GameType.LOCAL) {
        	opposingPlayer.CardRemovedFromHandEvent += RemoveCardGo;
    	}

        Game.Instance.TurnChangedEvent += TurnChangeUpdate;

        MainGameUIController.UIModeChanged += HandleUIModeChanged;

        localPlayer.DrewCardFromDeckEvent += DrewCard;
        if (Game.Instance.Type == Game.GameType.LOCAL) {
        	opposingPlayer.DrewCardFromDeckEvent += DrewCard;
        }

        touchArea = gameObject.GetComponent<BoxCollider>();
        
        IfMainGameCard.DragStopped += AnimateCards;

        // In these game types the hand always shows the local player's cards. Otherwise it shows
        // the cards of the player who has the turn, and TurnChangeUpdate swaps them.
        if (Game.Instance.Type == Game.GameType.REMOTE ||
        	Game.Instance.Type == Game.GameType.FRIEND_MATCH ||
        	Game.Instance.Type == Game.GameType.LOCAL_AI ||
        	Game.Instance.Type == Game.GameType.TUTORIAL)
        {
            // local player
            activeGOs = playerGOs(Game.Instance.LocalPlayerID);
        } else {
        	activeGOs = playerGOs(Game.Instance.PlayerIDWithTurn);
        }
    }

    /// <summary>
    /// Each unsubscription mirrors a subscription made in Start or GameStartingHandler, including
    /// the LOCAL-only opponent events, and each is guarded against missing singletons.
    /// </summary>
    void OnDisable() {
        if (Game.Instance != null) {
            Game.Instance.TurnChangedEvent -= TurnChangeUpdate;
            Game.Instance.GameStarting -= GameStartingHandler;

            if (Game.Instance.Type == Game.GameType.LOCAL) {
	        	opposingPlayer.CardRemovedFromHandEvent -= RemoveCardGo;
	    	}

            if (Game.Instance.Type == Game.GameType.LOCAL) {
	        	opposingPlayer.DrewCardFromDeckEvent -= DrewCard;
	        }
        }

        if (MainGameUIController.Instance != null) {
            MainGameUIController.Instance.SelectedCardChangedEvent -= UpdateCardSelection;
        }

        if (localPlayer != null) {
            localPlayer.CardRemovedFromHandEvent -= RemoveCardGo;
            localPlayer.DrewCardFromDeckEvent -= DrewCard;
        }

        if (isTutorial) {
            TutorialUIController.ShowTargetingHighlightEvent -= ShowTargetingHighlightHandler;
            isTutorial = false;
        }

        MainGameUIController.UIModeChanged -= HandleUIModeChanged;

        IfMainGameCard.DragStopped -= AnimateCards;        
    }

    /// <summary>
    /// Entering card inspect or either discard pile slides the hand to hiddenPosition. Entering the
    /// zoomed view leaves it where it is. Leaving one of the three hiding modes for any other mode
    /// slides it back. For example, CARD_INSPECT to DISCARD_PILE returns in the first switch, so
    /// the hand stays hidden.
    /// </summary>
    private void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode) {
        if (newMode == oldMode) {
            return;
        }

        switch (newMode) {
            case MainGameUIController.UI_MODE.CARD_INSPECT:
            case MainGameUIController.UI_MODE.DISCARD_PILE:
            case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
                iTween.MoveTo(gameObject, hiddenPosition, timeToMoveOffscreen);
                return;
            case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
                return;
            default:
                break;
        }

        switch (oldMode) {
            case MainGameUIController.UI_MODE.CARD_INSPECT:
            case MainGameUIController.UI_MODE.DISCARD_PILE:
            case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
                iTween.MoveTo(gameObject, visiblePosition, timeToMoveOffscreen);
                break;
        }
    }

    /// <summary>
    /// A null card is ignored. The new object goes into its owner's list, but the layout pass runs
    /// only if that list is the one on screen.
    /// </summary>
    private void DrewCard(Player.PLAYER_ID playerID, Card card) {
        if (card == null) {
            return;
        }
        List<GameObject> gameObjects = playerGOs(playerID);
        gameObjects.Add(CreateCardGameObject(card));

        if (gameObjects == activeGOs) {
            StopCoroutine("animateCards");
            StartCoroutine(animateCards());
        }
    }

    /*
     * lines up the cards in hand horizontally
     */
    private IEnumerator animateCards() {
        // Defers the layout to the end of the frame, so other handlers that run in the same frame
        // have already changed the lists and the selection.
        yield return new WaitForEndOfFrame();

        Vector3 position = Vector3.zero;
        Card selectedCard = MainGameUIController.Instance.SelectedCard();
        bool lastOneSelected = false;

        Player.PLAYER_ID whoseCards = Player.PLAYER_ID.P1;
        bool canPlayCardForFree = false;
        bool canDeployUnusually = false;

        // The owner is read from the last card in the list, and the free-play and deploy checks
        // for that owner then apply to every card in the pass.
        if (activeGOs != null && activeGOs.Count > 0) {
            GameObject lastInArray = activeGOs[activeGOs.Count - 1];
            if (lastInArray.GetComponent<IfCard>().Card == selectedCard) {
                lastOneSelected = true;
            }

            whoseCards = lastInArray.GetComponent<IfCard>().Card.Owner;
            canPlayCardForFree = Customization.CanPlayCardForFree(Game.Instance, whoseCards);
            canDeployUnusually = Customization.CanDeployNextToFriendlies(Game.Instance, whoseCards);
        }

        bool isOnTable = false; // this is true if the card is in a node
        if ((selectedCard is Creature) && (selectedCard as Creature).HostNode != null) {
            isOnTable = true;
        }

        // A selected card still in the hand and not last takes a full cardWidth, so the rest of
        // the width is split over Count-2 gaps; otherwise Count-1 gaps share width minus one card.
        // Example: width 40, six cards, nothing selected gives (40-7.8)/5 = 6.44.
        float spacing = 0;
        if (selectedCard != null && !lastOneSelected && !isOnTable) {
            spacing = (touchArea.size.x - cardWidth * 2) / (activeGOs.Count - 2);
        } else if (touchArea != null) {
            spacing = (touchArea.size.x - cardWidth) / (activeGOs.Count - 1);
        } else {
            spacing = 0;
        }

        // Caps the gap at one card width, so a small hand never spreads wider than the cards
        // placed edge to edge. A zero divisor above gives a float infinity, and positive infinity
        // is also caught here.
        if (spacing > cardWidth) {
            spacing = cardWidth;
        }

        // Starts half a card in, so the first card's centre sits at x = 3.9.
        position.x += cardWidth/2;
        {
            // All highlights are turned off first; the loop below turns back on only those that
            // apply now.
            for (int i = 0; i < targetingHighlights.Count; ++i) {
                targetingHighlights[i].SetActive(false);
            }
        }

        // Index of the next free highlight from the pool.
        int iHL = 0;
        if (activeGOs != null) {
            foreach (GameObject go in activeGOs) {
                UIButton button = go.GetComponent<UIButton>();
                Card card = go.GetComponent<IfCard>().Card;

                // A card being dragged keeps its position and tint, but the layout still advances
                // past it at 260 onward.
                if (!button.IsDragging) {
                     button.isDraggable = true;
                    button.CancelFinished();

                    // When the owner may play cards for free, every card gets a highlight. When
                    // the owner may deploy next to friendly creatures, every creature card gets
                    // one.
                    if (canPlayCardForFree || (card is Creature && canDeployUnusually)) {
                        targetingHighlights[iHL].transform.parent = go.transform;
                        targetingHighlights[iHL].transform.localPosition = new Vector3(0f, 0f, -0.05f);
                        targetingHighlights[iHL].SetActive(true);
                        iHL++;
                    }

                    // The selected card's target is raised to y = 0.78; y is reset to 0 after this
                    // card, so only this card is raised.
                    if (card == selectedCard) {
                        position.y = 0.78f;
                        go.transform.localPosition += new Vector3(0f, 0f, -2f);

                        // The tutorial's card is found by name. It is pushed 10 units further
                        // toward the camera, and the extra -7 on position.z stays for all later
                        // cards.
                        if (TutorialManager.GameStarted && go == GameObject.Find(TutorialUIController.Instance.handCardHax)) {
                            go.transform.localPosition += new Vector3(0f, 0f, -10f);
                            position.z -= 7f;
                        }

                        button.isDraggable = true;
                        // An activatable spell reuses highlight slot 0 rather than taking the next
                        // free slot.
                        if (card is Spell && Customization.CanActivateSpell(card.Game, card.Game.LocalPlayerID, card as Spell) && !canPlayCardForFree) {
                            targetingHighlights[0].transform.parent = go.transform;
                            targetingHighlights[0].transform.localPosition = new Vector3(0f, 0f, -0.05f);
                            targetingHighlights[0].SetActive(true);
                        }
                    }

                    // In these tutorial steps every card that reaches here takes slot 0 in turn,
                    // so the last card in the list that is not being dragged ends up holding it.
                    if ((TutorialManager.GameStarted && TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 && Game.Instance.TurnNumber == 1) ||
                        (TutorialManager.GameStarted && TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 && Game.Instance.TurnNumber == 3) ||
                        (TutorialManager.GameStarted && TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2 && Game.Instance.TurnNumber < 10 && TutorialUIController.Instance.TurnPart < 3) ||
                        (TutorialManager.GameStarted && TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_3 && Game.Instance.TurnNumber == 1 && (TutorialUIController.Instance.TurnPart == 5 || TutorialUIController.Instance.TurnPart == 8))) {
                        targetingHighlights[0].transform.parent = go.transform;
                        targetingHighlights[0].transform.localPosition = new Vector3(0f, 0f, -0.1f);
                        targetingHighlights[0].SetActive(true);
                    }
                    // The check uses the player with the turn, not the card's owner. Unplayable
                    // cards are tinted dark grey on the object and its children and cannot be
                    // dragged.
                    if (!Customization.CanHandCardBePlayed(Game.Instance, card, Game.Instance.PlayerIDWithTurn)) {
                        button.gameObject.BroadcastMessage("SetColor", new Color(0.3f, 0.3f, 0.3f, 1f));
                        button.IsDraggable = false;
                    } else {
                        button.gameObject.BroadcastMessage("SetColor", new Color(1f, 1f, 1f, 1f));
                    }

                    // Tween in local space over 0.7 seconds toward the slot computed for this
                    // card.
                    iTween.MoveTo(go, iTween.Hash("position", position, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeOutQuart));
                }
                // Each following card sits one unit closer to the camera, so later cards draw over
                // earlier ones.
                position.z--;

                // selected card go to front
                if (card == selectedCard) {
                    position.x += cardWidth;
                    position.y = 0f;
                    go.transform.localPosition += new Vector3(0f, 0f, 2f);
                } else {
                    position.x += spacing;
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Clears the selection and plays the turn sound for every game type; only LOCAL games go on to
    /// swap which hand is shown. No layout pass is started here.
    /// </summary>
    private void TurnChangeUpdate(Player.PLAYER_ID playerID) {
        MainGameUIController.Instance.DeselectAll();
        if (playerID == Game.Instance.LocalPlayerID) {
            AudioManager.Instance.PlaySfx(SFX.TurnStart);
        } else {
            AudioManager.Instance.PlaySfx(SFX.TurnEnd);
        }

        if (Game.Instance.Type == Game.GameType.REMOTE ||
        	Game.Instance.Type == Game.GameType.FRIEND_MATCH ||
        	Game.Instance.Type == Game.GameType.LOCAL_AI ||
        	Game.Instance.Type == Game.GameType.TUTORIAL) {
            return;
        }

        //hide all
        if (activeGOs != null) {
            foreach(GameObject go in activeGOs) {
                go.SetActiveRecursively(false);
            }
        }
        activeGOs = playerGOs(playerID);
        foreach (GameObject go in activeGOs) {
            go.SetActiveRecursively(true);
        }

    }

    /// <summary>
    /// The card is placed to the right at x = 2 × orthographicSize and z = -5, so its first layout
    /// tween slides it into the hand.
    /// </summary>
    private GameObject CreateCardGameObject(Card card) {
        GameObject cardGo = CardToPrefab.GetUIButtonInstance(card);

        cardGo.transform.parent = gameObject.transform;
        cardGo.transform.localPosition = Vector3.zero;
        cardGo.GetComponent<IfCard>().Card = card;

        cardGo.transform.localPosition = new Vector3(Camera.main.orthographicSize * 2, 0f, -5f);
        
        return cardGo;
    }

    /// <summary>
    /// Handler for IfMainGameCard.DragStopped: lays the hand out again after any card drag ends.
    /// </summary>
    private void AnimateCards()
    {
		StartCoroutine(animateCards());
    }

    /// <summary>
    /// Any selection change lays the hand out again; the card argument is not used.
    /// </summary>
    public void UpdateCardSelection(IfCard card) {
        StartCoroutine(animateCards());
    }

    private void RemoveCardGo(Player.PLAYER_ID playerID, Card card)
    {
        // Highlights are detached first so that destroying a card object does not also destroy
        // pooled highlights parented to it.
        targetingHighlights.ForEach(x =>
        {
            x.transform.parent = null;
        });

        foreach (GameObject go in playerGOs(playerID))
        {
            IfCard ifCard = go.GetComponent<IfCard>();
            if (ifCard.Card == card)
            {
                // Only the first object for this card is removed. The break is required, because
                // removing from the list inside the foreach would throw on the next step of the
                // loop.
                Destroy(go);
                playerGOs(playerID).Remove(go);
                break;
            }
        }
        StartCoroutine(animateCards());
    }

    private List<GameObject> playerGOs(Player.PLAYER_ID playerID)
    {
        if (playerID == Player.PLAYER_ID.P1)
        {
            return p1gos;
        }
        return p2gos;
    }

    /// <summary>
    /// Tutorial request to highlight an arbitrary object using slot 0. The next animateCards pass
    /// turns it off again unless a tutorial condition there turns it back on.
    /// </summary>
    private void ShowTargetingHighlightHandler(GameObject go) {
        targetingHighlights[0].transform.parent = go.transform;
        targetingHighlights[0].transform.localPosition = new Vector3(0f, 0f, -0.1f);
        targetingHighlights[0].SetActive(true);
    }
}
