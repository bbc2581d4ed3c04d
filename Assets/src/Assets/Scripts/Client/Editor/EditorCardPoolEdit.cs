/*
 * Shows the player's card pool as a paged, zigzag list of card buttons that can be dragged into
 * the deck list held by DeckEditor.Instance.deckEdit. Initialize (and Refresh, which calls it)
 * folds elite copies into their normal card's count, keeps elite copies in a separate table and
 * subtracts the cards already in the deck. CreateFilteredCardList then builds one button per
 * normal card class that passes the faction and card-type filters. Counts live in cardCounts,
 * keyed by normal class; each button shows the elite version while elite copies remain. Dragging a
 * card up onto the deck area moves one copy into the deck, and the deck list calls AddCard here
 * when a card comes back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using GarbeRio.Client;
using GarbeRio.Extraordinaries.Server;
using GameConstants = GarbeRio.GameEngine.GameConstants;


public class EditorCardPoolEdit : EditorScrollList
{
    /// <summary>
    /// Vertical half-distance between the two zigzag rows of card buttons.
    /// </summary>
    private const float yVariation = 4;
    /// <summary>
    /// Horizontal step between consecutive card buttons.
    /// </summary>
    private const float xVariation = 4.5f;

    private GameConstants.Faction filterFaction;
    private CardStorage.CardType filterCardType;
    private int factionIndex;
    private bool disableFactionFilter;
    private int cardTypeIndex;

    /// <summary>
    /// Copies of elite versions, keyed by elite card class; these copies are also counted under the
    /// normal class in cardCounts.
    /// </summary>
    public Dictionary<int, int> eliteCounts;
    /// <summary>
    /// Copy of the pool taken in Initialize after elites are merged but before deck cards are
    /// subtracted, so cards whose copies are all in the deck still get a button.
    /// </summary>
    private Dictionary<int, int> allCards;

    /// <summary>
    /// Faction order behind the faction toggle; factionIndex indexes into it.
    /// </summary>
    private GameConstants.Faction[] factionOrder = new GameConstants.Faction[6];
    /// <summary>
    /// Only Creature and Spell are cycled; Hero and AllExceptHero are not in this array, so looking
    /// up their index logs and gives 0.
    /// </summary>
    private CardStorage.CardType[] cardTypeOrder = new CardStorage.CardType[2];
    /// <summary>
    /// Card class being dragged out of this list, or 0 when no drag is in progress; IsCardAvailable
    /// shifts its counts by one while it is non-zero.
    /// </summary>
    private int cardBeingDragged;

    public EditorCardPoolEdit() : base()
    {
    }

    protected override void Awake()
    {
        // Fills the order arrays before base.Awake runs.
        factionOrder[0] = GameConstants.Faction.ALCHEMISTS;
        factionOrder[1] = GameConstants.Faction.COVENANT;
        factionOrder[2] = GameConstants.Faction.MYSTICS;
        factionOrder[3] = GameConstants.Faction.UBERMEN;
        factionOrder[4] = GameConstants.Faction.DRAGON;
        factionOrder[5] = GameConstants.Faction.OSIRIS;
        cardTypeOrder[0] = CardStorage.CardType.Creature;
        cardTypeOrder[1] = CardStorage.CardType.Spell;
        base.Awake();
    }

    public override void Clean()
    {
        // Resets toggle indices and the faction filter flag before the base class clears its own
        // state.
        factionIndex = 0;
        disableFactionFilter = false;
        cardTypeIndex = 0;
        base.Clean();
    }

    public void Initialize(bool newDeck, GameConstants.Faction faction, CardStorage.CardType cardType, Dictionary<int, int> cardPool, List<CardCountData> deckCards)
    {
        // Clean resets factionIndex and cardTypeIndex to 0, so the factionIndex recomputed below
        // is what the toggles end up showing.
        Clean();
        cardItemsOnPage = 5;
        dragCardZOffset = -10f;
        // Stores the caller's dictionary itself, so SeparateElites and SyncDeckCardPoolAndDeck
        // below change the caller's cardPool too.
        cardCounts = cardPool;
        SeparateElites(cardCounts, out eliteCounts);
        faction = CheckFaction(faction);
        // Snapshot taken after merging elites and before subtracting the deck, so the list still
        // covers cards whose copies are all in the deck.
        allCards = new Dictionary<int, int>(cardCounts);

        // A new deck starts with hero selection across all factions; an existing deck shows every
        // non-hero card of its faction, with the deck's cards taken out of the pool.
        if (newDeck)
        {
            disableFactionFilter = true;
            filterCardType = CardStorage.CardType.Hero;
        }
        else
        {
            disableFactionFilter = false;
            SyncDeckCardPoolAndDeck(cardCounts, deckCards);
            filterCardType = CardStorage.CardType.AllExceptHero;
        }

        filterFaction = faction;

        CreateFilteredCardList();

        factionIndex = GetFactionOrderIndexForFaction(faction);

        SetToggleStates();
        ResetPagePosition();
        SetCardItemsActiveOnPage(0);
        SetScrollButtonAvailability();
        
    }

    /// <summary>
    /// Moves every elite entry out of cardPool into elites and adds its count onto the normal
    /// class. Example: pool {elite E: 2, normal N: 1} gives elites {E: 2} and pool {N: 3}; an elite
    /// with no normal entry creates one.
    /// </summary>
    public void SeparateElites(Dictionary<int, int> cardPool, out Dictionary<int, int> elites)
    {
        elites = new Dictionary<int, int>();

        foreach (KeyValuePair<int, int> card in cardPool)
        {
            int cardClass = card.Key;
            int cardCount = card.Value;

            if (CardManager.IsElite(cardClass))
            {
                elites.Add(cardClass, cardCount);
            }
        }

        // Second pass over the separate elites dictionary, so cardPool is not changed while it is
        // being enumerated.
        foreach (KeyValuePair<int, int> card in elites)
        {
            int basicCardClass = CardManager.NormalVersionOf(card.Key);
            int cardClass = card.Key;
            int cardCount = card.Value;
            cardPool.Remove(cardClass);

            if (cardPool.ContainsKey(basicCardClass))
            {
                cardPool[basicCardClass] = cardPool[basicCardClass] + cardCount;
            }
            else
            {
                cardPool.Add(basicCardClass, cardCount);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from a fresh pool from CardStorage.Instance and the given deck cards, then
    /// returns to the page that was showing; a hero filter means the deck has no hero yet.
    /// </summary>
    public void Refresh(List<CardCountData> deckCards)
    {
        int page = currentPage;
        bool newDeck;
        if (filterCardType == CardStorage.CardType.Hero)
        {
            newDeck = true;
        }
        else
        {
            newDeck = false;
        }
        Initialize(newDeck, filterFaction, filterCardType, CardStorage.Instance.GetCardPool(), deckCards);
        MoveListToPage(page, false);
    }

    /// <summary>
    /// Switches to hero selection after the deck is cleared; all cards are back in the pool, so no
    /// deck subtraction is done.
    /// </summary>
    public void SetHeroSelection()
    {
        //rebuilds the whole card pool to get cards in order
        cardCounts.Clear();
        // allCards is not rebuilt here, so the button list still comes from the snapshot taken in
        // Initialize while counts come from this new pool.
        cardCounts = cardStorage.GetCardPool();
        SeparateElites(cardCounts, out eliteCounts);
        ChangeCardTypeFilter(CardStorage.CardType.Hero);
        MoveListToPage(0, true);
    }

    /// <summary>
    /// Reads and writes the cardCounts field rather than the cardPool argument; Initialize passes
    /// that same dictionary. Example: pool N: 3 with eliteCounts E: 2, and the deck holds one E,
    /// leaves N: 2 and E: 1.
    /// </summary>
    public void SyncDeckCardPoolAndDeck(Dictionary<int, int> cardPool, List<CardCountData> deckCards)
    {

        foreach (CardCountData card in deckCards)
        {
            int cardCount = 0;
            // Deck entries may be elite, but pool counts are kept under the normal class.
            int cardClass = CardManager.NormalVersionOf(card.cardClass);

            // A class missing from the pool reads as 0, so any copy of it in the deck makes the
            // count negative and throws.
            cardCounts.TryGetValue(cardClass, out cardCount);
            cardCount = cardCount - card.count;

            if (cardCount < 0)
            {
                throw new System.Exception("Card count in pool cannot be negative! card class: " + card.cardClass);
            }

            //Update cardpool with new count
            cardCounts[cardClass] = cardCount;

            //Remove from eliteCards
            if (cardClass != card.cardClass)
            {
                // Runs only for elite deck entries; the indexer throws if that elite class was
                // never in the pool.
                eliteCounts[card.cardClass] = eliteCounts[card.cardClass] - card.count;
            }
        }
    }

    /// <summary>
    /// Lays buttons out in a zigzag: x moves right by 4.5 per index, even indices sit 4 above the
    /// mover and odd ones 4 below. Example: index 3 is at x + 13.5, y - 4.
    /// </summary>
    public override Vector3 GetPositionForCardItem(int index)
    {
        Vector3 startingPos = mover.position;
        float yVariationMultiplier = -1f;
        if ((index % 2) == 0) yVariationMultiplier = 1f;
        return new Vector3((startingPos.x + (xVariation * index)), ((startingPos.y + (yVariation * yVariationMultiplier))), startingPos.z);
    }

    /// <summary>
    /// Hero selection ignores the faction filter; every other type filters by faction.
    /// </summary>
    public void ChangeCardTypeFilter(CardStorage.CardType cardType)
    {
        if (cardType == CardStorage.CardType.Hero)
        {
            disableFactionFilter = true;
        }
        else
        {
            disableFactionFilter = false;
        }
        filterCardType = cardType;
        ClearCardItemList();
        CreateFilteredCardList();
    }


    /// <summary>
    /// Alternates between Creature (0) and Spell (1), wrapping back to 0.
    /// </summary>
    public void ChangeToNextCardTypeFilter()
    {
        //get next filter from order
        if (cardTypeIndex + 1 < cardTypeOrder.Length)
        {
            cardTypeIndex += 1;
        }
        else
        {
            cardTypeIndex = 0;
        }
        ChangeCardTypeFilter(cardTypeOrder[cardTypeIndex]);
    }


    public void SetFactionOrderIndexForFaction(GameConstants.Faction faction)
    {
        factionIndex = GetFactionOrderIndexForFaction(faction);
    }

    /// <summary>
    /// Linear search through factionOrder; an unknown faction logs and falls back to index 0, the
    /// first toggle. CheckFaction maps three other factions onto listed ones before they reach this
    /// lookup.
    /// </summary>
    public int GetFactionOrderIndexForFaction(GameConstants.Faction faction)
    {

        int max = factionOrder.Length;
        for (int i = 0; i < max; i++)
        {
            GameConstants.Faction factionFromOrder = factionOrder[i];
            if (faction == factionFromOrder)
            {
                return i;
            }
        }

        Debug.Log("faction not found");
        return 0;
    }

    public void SetCardTypeIndexForType(CardStorage.CardType cardType)
    {
        cardTypeIndex = GetCardTypeIndexForType(cardType);
    }

    public int GetCardTypeIndexForType(CardStorage.CardType cardType)
    {
        int max = cardTypeOrder.Length;
        for (int i = 0; i < max; i++)
        {
            CardStorage.CardType cardTypeFromOrder = cardTypeOrder[i];
            if (cardType == cardTypeFromOrder)
            {
                return i;
            }
        }

        Debug.Log("card type not found");
        return 0;
    }

    /// <summary>
    /// Sets both toggle indices before SetToggleStates so the toggles match the filters, then
    /// rebuilds the list.
    /// </summary>
    public void ChangeFactionAndCardTypeFilter(GameConstants.Faction faction, CardStorage.CardType cardType)
    {
        faction = CheckFaction(faction);
        filterFaction = faction;
        if (cardType == CardStorage.CardType.Hero)
        {
            disableFactionFilter = true;
        }
        else
        {
            disableFactionFilter = false;
        }
        filterCardType = cardType;
        ClearCardItemList();
        SetFactionOrderIndexForFaction(faction);
        SetCardTypeIndexForType(cardType);
        SetToggleStates();
        CreateFilteredCardList();
    }

    public void ChangeFactionFilter(GameConstants.Faction faction)
    {
        faction = CheckFaction(faction);
        filterFaction = faction;
        ClearCardItemList();
        CreateFilteredCardList();
        SetFactionOrderIndexForFaction(faction);
        SetToggleStates();
    }

    /// <summary>
    /// Pushes the current indices to both toggles in DeckEditor.Instance through SetState and
    /// SetToggleState.
    /// </summary>
    public void SetToggleStates()
    {
        DeckEditor deckEditor = DeckEditor.Instance;

        deckEditor.toggleFaction.SetState(factionIndex);
        deckEditor.toggleFaction.SetToggleState(factionIndex);
        

        deckEditor.toggleCardType.SetState(cardTypeIndex);
        deckEditor.toggleCardType.SetToggleState(cardTypeIndex);
    }

    /// <summary>
    /// Reads the current faction, not the one at the next index, and switches to the faction that
    /// cardStorage.FactionPair returns for it.
    /// </summary>
    public void ChangeToNextFactionFilter()
    {
        GameConstants.Faction nextFaction = factionOrder[factionIndex];

        ChangeFactionFilter(cardStorage.FactionPair(nextFaction));
    }

    /// <summary>
    /// Builds buttons from the allCards snapshot. Faction filtering keeps cards of filterFaction or
    /// its paired faction. Each kept card is shown as its elite version while eliteCounts has more
    /// than 0 copies of it, and is then checked against the type filter.
    /// </summary>
    public void CreateFilteredCardList()
    {
        GameConstants.Faction factionPair = cardStorage.FactionPair(filterFaction);
        int count = 0;

        List<KeyValuePair<int, int>> cardsToAdd = new List<KeyValuePair<int, int>>(allCards);
        if (!disableFactionFilter)
        {
            // A card is removed only when its faction matches neither the filter faction nor its
            // pair.
            cardsToAdd.RemoveAll(X => CardManager.GetReferenceCard(X.Key).Faction != filterFaction &&
                !(CardManager.GetReferenceCard(X.Key).Faction == factionPair));
        }

        cardsToAdd.Sort(CardListSorter);

        foreach (KeyValuePair<int, int> card in cardsToAdd)
        {
            int eliteVersion = CardManager.EliteVersionOf(card.Key);
            bool haveElite = false;

            if (eliteCounts.ContainsKey(eliteVersion) && eliteCounts[eliteVersion] > 0)
            {
                haveElite = true; 
            }

            Card cardToAdd;

            if (haveElite)
                cardToAdd = CardManager.GetCopyOfCard(eliteVersion);
            else
                cardToAdd = CardManager.GetCopyOfCard(card.Key);

            // The type is read from the version actually shown, elite or normal.
            CardStorage.CardType cardType = cardStorage.GetCardType(cardToAdd);

            // A card passes when its type equals the filter, when the filter is All, or when the
            // filter is AllExceptHero and the card is not a hero.
            if (cardType == filterCardType || filterCardType == CardStorage.CardType.All ||
                ((cardType != CardStorage.CardType.Hero) && (filterCardType == CardStorage.CardType.AllExceptHero)))
            {
                //do not use either allCards or eliteCards, instead use cardCounts as it is the current state of cardpool
                cardCounts.TryGetValue(card.Key, out count);

                GameObject cardItem = CreateCardButtonGameObject(cardToAdd);

                AddRingsToCard(cardItem);
                RefreshCardCountDisplay(cardItem, cardToAdd.CardClass, count, false);

                AddCardItemToList(cardItem);

                SetCardOffset(cardItem, count);

                CardStatIndicatorCommon statIndicator = cardItem.GetComponentInChildren<CardStatIndicatorCommon>();
                statIndicator.Card = cardToAdd;

                SetCardAvailability(cardItem);


            }

        }

        // Runs availability again over every button once the whole list exists.
        SetAllCardsAvailability();

    }

    /// <summary>
    /// Compares by the reference cards of both classes through DeckEditor.CardSorter.
    /// </summary>
    private int CardListSorter(KeyValuePair<int, int> x, KeyValuePair<int, int> y)
    {
            Card cardX = CardManager.GetReferenceCard(x.Key);
            Card cardY = CardManager.GetReferenceCard(y.Key);

            return DeckEditor.CardSorter(cardX, cardY);

    }

    /// <summary>
    /// The copy goes into the deck before it leaves the pool. Picking a hero switches the pool to
    /// that hero's faction with all non-hero cards and returns to page 0.
    /// </summary>
    public override void MoveCard(int cardClass, int index)
    {
        EditorDeckEdit editDeck = DeckEditor.Instance.deckEdit;
        editDeck.AddCard(cardClass);

        RemoveCard(cardClass, index);

        SetCardAvailability(index);

        if (this.filterCardType == CardStorage.CardType.Hero)
        {
            GameConstants.Faction faction = cardStorage.GetCard(cardClass).Faction;
            CardStorage.CardType cardType = CardStorage.CardType.AllExceptHero;
            //Automatically faction if you select a hero
            faction = CheckFaction(faction);
            ChangeFactionAndCardTypeFilter(faction, cardType);
            MoveListToPage(0, true);
        }

    }

    /// <summary>
    /// Throws when the pool has no copy left; otherwise it lowers the count and restacks the button
    /// to the new count.
    /// </summary>
    public override void RemoveCard(int cardClass, int index)
    {
        int count = GetCardCount(cardClass);
        if (count > 0)
        {
            DecrementCardCount(cardClass);
        }
        else
        {
            throw new System.Exception("Cannot remove card when count is 0");
        }

        // GetCardItem finds the button whether it currently shows the normal or the elite version.
        SetCardOffset(GetCardItem(cardClass), GetCardCount(cardClass));
    }

    /// <summary>
    /// Called by the deck list when a card is returned; the button is updated and scrolled into
    /// view only if the current filter shows it.
    /// </summary>
    public override void AddCard(int cardClass)
    {
        IncrementCardCount(cardClass);

        GameObject cardItem = GetCardItem(cardClass);

        if (cardItem != null)
        {
            SetCardAvailability(cardItem);
            SetCardOffset(cardItem, GetCardCount(cardClass));
            MoveListToCard(cardClass);
        }
    }

    public void SetAllCardsAvailability()
    {
        int max = _cardItems.Count;
        for (int i = 0; i < max; i++)
        {
            SetCardAvailability(i);
        }
    }

    public void SetCardAvailability(int index)
    {
        GameObject cardItem = _cardItems[index];
        SetCardAvailability(cardItem);
    }

    /// <summary>
    /// Re-enables the button, swaps it between elite and normal versions to match the elite copies
    /// left, and sets the disabled overlay from IsCardAvailable. With moveStarting, the copy being
    /// dragged is not counted. Example: one elite copy left and a drag starting gives 0, so the
    /// normal version is shown.
    /// </summary>
    public void SetCardAvailability(GameObject cardItem, bool moveStarting = false)
    {
        if (cardItem == null) return;

        cardItem.SetActiveRecursively(true);
        IfDisabledHandCard ifDisabled = cardItem.GetComponentInChildren<IfDisabledHandCard>();

        IfCard ifCard = cardItem.GetComponent<IfCard>();
        Card card = ifCard.Card;
        int normalCardClass = CardManager.NormalVersionOf(card.CardClass);
        int eliteCardClass = CardManager.EliteVersionOf(normalCardClass);

        // Elite copies are keyed by elite class, so the elite class is derived from the normal
        // class even when the button shows the elite card.
        bool haveElite = eliteCounts.ContainsKey(eliteCardClass);
        int eliteCardCount = haveElite ? eliteCounts[eliteCardClass] : 0;
        if (moveStarting)
        {
            eliteCardCount -= 1;
        }
        if (eliteCardCount < 1)
        {
            haveElite = false;
        }

        //compare card.isElite field instead to check if right elite/normal version is selected
        if (card.IsElite != haveElite)
        {
            int correctVersionCardClass = haveElite ? eliteCardClass : normalCardClass;
            ifCard.Card = CardManager.GetCopyOfCard(correctVersionCardClass);
            CardStatIndicatorCommon statIndicator = cardItem.GetComponentInChildren<CardStatIndicatorCommon>();
            statIndicator.Card = ifCard.Card;
        }

        bool avail = IsCardAvailable(normalCardClass);
        ifDisabled.HideDisableOverlay(avail);
    }

    /// <summary>
    /// Looks up the normal class first and falls back to the elite class, since the button may show
    /// either.
    /// </summary>
    public override GameObject GetCardItem(int cardClass)
    {
        cardClass = CardManager.NormalVersionOf(cardClass);
        int eliteCardClass = CardManager.EliteVersionOf(cardClass);
        GameObject cardItem = base.GetCardItem(cardClass);

        if (cardItem != null)
            return cardItem;
        else
            return base.GetCardItem(eliteCardClass);


    }

    /// <summary>
    /// A card is available while the pool has a copy and the deck holds fewer than 3 copies
    /// counting normal and elite together. During a drag both counts shift by one for whichever
    /// class is checked. Example: pool 1, deck 2 while dragging gives pool 0, deck 3, so the card
    /// is unavailable.
    /// </summary>
    public override bool IsCardAvailable(int cardClass)
    {
        cardClass = CardManager.NormalVersionOf(cardClass);
        int eliteCardClass = CardManager.EliteVersionOf(cardClass);

        int poolCount = GetCardCount(cardClass);
        int deckCount = deckEditor.deckEdit.GetCardCount(cardClass);
        deckCount += deckEditor.deckEdit.GetCardCount(eliteCardClass);

        if (cardBeingDragged != 0) {
            poolCount--;
            deckCount++;
        }

        if ((poolCount > 0) && (deckCount < 3))
        {
            return true;
        }

        return false;
    }

    public override bool IsCardAvailable(GameObject cardItem)
    {
        return IsCardAvailable(GetCardClass(cardItem));
    }


    /// <summary>
    /// Tapping a button on another page scrolls to that page instead of activating it.
    /// </summary>
    protected override void ButtonPressed(int index)
    {
        int page = IndexIsOnPage(index);
        if (page != currentPage)
        {
            MoveListToPage(page, true);
        }
        else
        {
            ActivateButton(index);
        }
    }

    /// <summary>
    /// A drag starts only when the pointer has moved up in world space by more than the threshold;
    /// the deck list uses the opposite direction.
    /// </summary>
    protected override bool BeginDrag(ref POINTER_INFO ptr)
    {
        Vector3 devicePos = Camera.main.ScreenToWorldPoint(ptr.devicePos);
        Vector3 origPos = Camera.main.ScreenToWorldPoint(ptr.origPos);

        if ((devicePos - origPos).y > _dragTreshold)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// At drag start the button immediately shows one copy fewer, as if the dragged copy had
    /// already left.
    /// </summary>
    protected override void ButtonDragFirstTime(ref POINTER_INFO ptr)
    {
        GameObject cardItem = _cardItems[activeButtonIndex];

        Card card = GetCardFromCardItem(cardItem);
        int cardCount = GetCardCount(cardItem);
        cardBeingDragged = card.CardClass;

        SetCardOffset(cardItem, cardCount - 1);
        SetCardAvailability(cardItem, true);
        RefreshCardCountDisplay(cardItem, card.CardClass, cardCount - 1, true);

        followPoint = DragPointWithOffset(ref ptr);
    }

    protected override void ButtonDrag(ref POINTER_INFO ptr)
    {
        Vector3 position = DragPointWithOffset(ref ptr);
        followPoint = position;
    }

    protected override void ButtonPress(ref POINTER_INFO ptr)
    {
    }

    /// <summary>
    /// cardBeingDragged is cleared before MoveCard so availability checks during the move use the
    /// real counts. A drop outside the deck area restores the button's stack, version and count
    /// display.
    /// </summary>
    protected override void ButtonRelease(ref POINTER_INFO ptr)
    {
        bool isDropOnDeck = DeckEditor.Instance.deckEdit.IsPointOnListArea(dragCard.position);

        int cardClass = GetCardClass(dragCard.gameObject);
        int normalCardClass = CardManager.NormalVersionOf(cardClass);
        cardBeingDragged = 0;

        if (isDropOnDeck)
        {
            // cardClass may be an elite class; the pool count is lowered under its normal class
            // and the elite count under the elite class.
            MoveCard(cardClass, activeButtonIndex);
            
        }
        else
        {
            GameObject cardItem = _cardItems[activeButtonIndex];
            SetCurrentCardOffset(cardItem);
            SetCardAvailability(cardItem);
            RefreshCardCountDisplay(cardItem, normalCardClass, GetCardCount(cardItem), false);
        }
    }

    protected override void ButtonTap(ref POINTER_INFO ptr)
    {
        GameObject cardItem = _cardItems[activeButtonIndex];
        SetCurrentCardOffset(cardItem);
    }

    /// <summary>
    /// The ring stays at y 0 for counts up to 2 and moves down by yOffset from 3 copies; the small
    /// z keeps it just behind the card.
    /// </summary>
    public override void SetCardRingActive(GameObject go, int count)
    {
        Transform ring = go.transform.FindChild("DeckEditorCardRing(Clone)");

        float yPos = -yOffset;
        if (count < 2)
        {
            yPos = 0;
        }
        else if (count == 2)
        {
            yPos = 0;
        }

        ring.localPosition = new Vector3(0, yPos, 0.0001f);
    }

    public override void RefreshCardCountDisplay(GameObject go, int cardClass, int count, bool onlyNumber)
    {
        base.RefreshCardCountDisplay(go, cardClass, count, onlyNumber);
        Transform ring = go.transform.FindChild("DeckEditorCardRing(Clone)");
        // The count label is the first child of the ring added by AddRingsToCard.
        DeckEditorCardCount counter = ring.GetChild(0).GetComponent<DeckEditorCardCount>();
        counter.UpdateCount(cardClass, count, onlyNumber);
    }

    /// <summary>
    /// Elite copies are counted only when cardClass is itself an elite key. The shared count rises
    /// only for normal classes already in the pool, and only then are displays refreshed.
    /// </summary>
    public override void IncrementCardCount(int cardClass)
    {
        int normalCardClass = CardManager.NormalVersionOf(cardClass);

        if (eliteCounts.ContainsKey(cardClass))
        {
            eliteCounts[cardClass] += 1;
        }

        if (cardCounts.ContainsKey(normalCardClass))
        {
            cardCounts[normalCardClass] += 1;
            this.CardCountsChanged();
        }

    }

    /// <summary>
    /// No lower bound here; RemoveCard checks for a zero count before calling this.
    /// </summary>
    public override void DecrementCardCount(int cardClass)
    {
        int normalCardClass = CardManager.NormalVersionOf(cardClass);

        if (eliteCounts.ContainsKey(cardClass))
        {
            eliteCounts[cardClass] -= 1;
        }
        if (cardCounts.ContainsKey(normalCardClass))
        {
            cardCounts[normalCardClass] -= 1;
            this.CardCountsChanged();
        }
    }

    /// <summary>
    /// Normal and elite versions share one count under the normal class; classes not in the pool
    /// give 0.
    /// </summary>
    public override int GetCardCount(int cardClass)
    {
        int count = 0;
        int normalCardClass = CardManager.NormalVersionOf(cardClass);
        cardCounts.TryGetValue(normalCardClass, out count);

        return count;
    }

    //usually called whenever there is a count update somewhere
    public override void CardCountsChanged()
    {
        foreach (GameObject cardItem in _cardItems)
        {
            try
            {
                int cardClass = CardManager.NormalVersionOf(GetCardClass(cardItem));
                int cardCount = GetCardCount(cardItem);

                //does not use either allCards or eliteCards, instead use cardCounts as it is the current state of cardpool
                cardCounts.TryGetValue(cardClass, out cardCount);
                RefreshCardCountDisplay(cardItem, cardClass, cardCount, false);
            }
            catch (System.Exception e)
            {
                // An error on one button is logged and the loop goes on to the rest.
                Debug.LogError(e);
            }
        }
    }

    // a bit hacky, cards from related factions get mapped to the faction used by the filter
    private GameConstants.Faction CheckFaction(GameConstants.Faction faction)
    {
        if (faction == GameConstants.Faction.PRIMAL)
        {
            faction = GameConstants.Faction.ALCHEMISTS;
        }
        if (faction == GameConstants.Faction.DOMINION)
        {
            faction = GameConstants.Faction.MYSTICS;
        }
        if (faction == GameConstants.Faction.NETHER)
        {
            faction = GameConstants.Faction.OSIRIS;
        }
        return faction;
    }

    private void OnDestroy()
    {
    }
}
