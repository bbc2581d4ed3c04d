/*
 * Shows the cards of the deck being edited as a paged list, one button per copy, with the hero
 * first and the rest sorted by DeckEditor.CardSorter. cardCounts holds copies per card class,
 * including the hero with a count of 1. Adding keeps the list sorted, and the new card becomes the
 * selected one, which opens a gap after it. Removing a card, usually by dragging it down onto the
 * pool list, gives it back to the pool edit. Removing the hero clears the whole deck and sends the
 * pool back to hero selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using GarbeRio.Client;
using GameConstants = GarbeRio.GameEngine.GameConstants;
using GarbeRio.Extraordinaries.Server;

public class EditorDeckEdit: EditorScrollList
{
    public SpriteText labelDeckCardCount;
    /// <summary>
    /// Index of the selected button; buttons after it are shifted right to open a gap.
    /// </summary>
    private int selectedIndex;

    private DeckData deck;

    /// <summary>
    /// Horizontal step between buttons, also used as the size of the gap after the selection.
    /// </summary>
    private float listXPadding = 2.5f;
    private float listZPadding = 0.5f;

   


    public EditorDeckEdit() : base()
    {
    }

    /// <summary>
    /// Sorts the deck's own card list in place. A negative heroId means no hero, so no hero button
    /// or count is added.
    /// </summary>
    public void Initialize(DeckData deck)
    {
        cardItemsOnPage = 8;
        yOffset = 0;
        Clean();
        this.deck = deck;

        if (deck.heroId >= 0)
        {
            Card heroCard = cardStorage.GetCard(deck.heroId);
            AddCardItemToList(CreateCardButtonGameObject(heroCard));
            cardCounts.Add(deck.heroId, 1);
        }

        List<CardCountData> cards = deck.cards;
        cards.Sort(CardCountDataSorter);
        foreach (CardCountData card in cards)
        {
            cardCounts.Add(card.cardClass, card.count);

            Card cardItem = cardStorage.GetCard(card.cardClass);
            for (int c = 0; c < card.count; c++)
            {
                AddCardItemToList(CreateCardButtonGameObject(cardItem));
            }
        }

        SetCardCountLabel(NumberOfCards());
       
        ResetPagePosition();
        SetCardItemsActiveOnPage(currentPage);
        SetScrollButtonAvailability();
    }

    /// <summary>
    /// Empties the list and counts and unsets the hero; the pool edit rebuilds its full pool in
    /// hero-selection mode.
    /// </summary>
    public void ClearDeck()
    {
        EditorCardPoolEdit cardPoolEdit = DeckEditor.Instance.cardPoolEdit;

        ClearCardItemList();
        ClearCardCounts();
        deck.heroId = -1;

        cardPoolEdit.SetHeroSelection();

        SetCardCountLabel(NumberOfCards());
        MoveListToPage(0, true);
    }

    public override void Clean()
    {
        deck = null;
        selectedIndex = 0;
        base.Clean();
    }

    /// <summary>
    /// x moves 2.5 per index plus 2.5 more after the selection, and z drops 0.5 per index. Example:
    /// selectedIndex 2 puts index 3 at x + 10 and z - 1.5.
    /// </summary>
    public override Vector3 GetPositionForCardItem(int index)
    {
        float yPadding = 0f;

        float indexPadding = 0f;
        Vector3 startingPos = mover.position;

        if (index > selectedIndex)
        {
            indexPadding = listXPadding;
        }

        return new Vector3((startingPos.x + (listXPadding * index) + indexPadding),
            (startingPos.y + yPadding), (startingPos.z - (index * listZPadding)));
    }

    /// <summary>
    /// The card returns to the pool after the deck removes it. Removing the hero clears the deck,
    /// and an empty page scrolls one page left.
    /// </summary>
    public override void MoveCard(int cardClass, int index)
    {
        EditorCardPoolEdit cardPoolEdit = DeckEditor.Instance.cardPoolEdit;
        RemoveCard(cardClass, index);
        cardPoolEdit.AddCard(cardClass);

        if (cardStorage.IsTypeOfCard(cardClass, CardStorage.CardType.Hero))
        {
            ClearDeck();
        }

        if (IsPageEmpty(currentPage))
        {
            MoveLeft();
        }

    }

    /// <summary>
    /// newCount is taken before decrementing, and a class at zero is removed from cardCounts so
    /// IsDeckChanged writes no zero entries.
    /// </summary>
    public override void RemoveCard(int cardClass, int index)
    {
        int newCount = GetCardCount(cardClass) - 1;
        RemoveCardItemFromList(index);
        ResetCardIndexes(index);
        DecrementCardCount(cardClass);
        if (newCount <= 0)
        {
            cardCounts.Remove(cardClass);
        }


        SetCardCountLabel(NumberOfCards());
        SetCardItemsActiveOnPage(currentPage);
        SetScrollButtonAvailability();
    }

    /// <summary>
    /// The new button is inserted at 0 and the whole list is then re-sorted. Its sorted index
    /// becomes the selection, so the gap opens after it and the list scrolls to it.
    /// </summary>
    public override void AddCard(int cardClass)
    {
        GameObject cardItem = CreateCardButtonGameObject(cardClass);

        int index = 0;
        if (cardCounts.ContainsKey(cardClass))
        {
            cardCounts[cardClass] = cardCounts[cardClass] + 1;
        }
        else
        {
            cardCounts.Add(cardClass, 1);
        }

        if (cardStorage.IsTypeOfCard(cardClass, CardStorage.CardType.Hero))
        {
            AddHeroCard(cardClass, cardItem);
        }

        AddCardItemToList(cardItem, index);

        _cardItems.Sort(CardItemSorter);
        ResetCardIndexes();
        index = GetCardIndex(cardItem);

        selectedIndex = index;
        ResetCardPositions();
        MoveListToCardAtIndex(index);

        SetCardCountLabel(NumberOfCards());
        SetScrollButtonAvailability();
    }

    public void AddHeroCard(int cardClass, GameObject cardItem)
    {
        if (cardStorage.IsTypeOfCard(cardClass, CardStorage.CardType.Hero))
        {
            deck.heroId = cardClass;
            DeckEditor.Instance.SetFactionIcons(cardStorage.GetCard(cardClass).Faction);
        }
    }

    /// <summary>
    /// Saving needs a hero (heroId &gt;= 0); otherwise a popup is shown and false is returned.
    /// deck.cards is rebuilt from cardCounts only by IsDeckChanged.
    /// </summary>
    public bool SaveDeck()
    {
        bool canSave = true;
        if (deck.heroId < 0)
        {
            canSave = false;
            Debug.Log("Deck does not contain hero card, hero id: " + deck.heroId);
        }
        if (canSave)
        {
            cardStorage.SaveDeckLocally(deck);
        }
        else
        {
            SimplePopup popup = SimplePopup._PopupSmall();
            popup.Initialize(Translations.GetString(1087), Translations.GetString(1088), true, -48);
        }

        return canSave;
    }

    /// <summary>
    /// Rebuilds deck.cards from cardCounts, leaving out the hero, before CardStorage compares it,
    /// so this call also updates the deck.
    /// </summary>
    public bool IsDeckChanged()
    {
        List<CardCountData> cards = new List<CardCountData>();
        foreach (KeyValuePair<int, int> card in cardCounts)
        {
            if (card.Key != deck.heroId)
            {
                CardCountData cardCount = new CardCountData(card.Key, card.Value);
                cards.Add(cardCount);
            }
        }
        deck.cards = cards;

        return cardStorage.IsDeckChanged(deck);
    }

    /// <summary>
    /// Returns true only when the deck had a stored id and its save slot was deleted; deck.cards is
    /// null afterwards either way.
    /// </summary>
    public bool DeleteDeck()
    {
        deck.heroId = -1;
        deck.cards.Clear();
        deck.cards = null;
        if (deck.deckId >= 0)
        {
            cardStorage.DeleteDeckLocally(deck.saveSlot);
            return true;
        }
        else
        {
            return false;
        }
    }

    public DeckData Deck
    {
        get { return deck; }
    }

    public void SetCardCountLabel(int count)
    {
        // Shows the count followed by "/30+ " and the upper-cased translated label.
        labelDeckCardCount.Text = count + "/30+ " + Translations.GetString(1333).ToUpper();
    }

    /// <summary>
    /// The first tap selects a button and opens the gap, scrolling if it is on another page; a tap
    /// on the selected button activates it.
    /// </summary>
    protected override void ButtonPressed(int index)
    {
        if (selectedIndex != index)
        {
            selectedIndex = index;
            ResetCardPositions();
            int page = IndexIsOnPage(selectedIndex);
            if (page != currentPage)
            {
                MoveListToPage(page, true);
            }
        }
        else
        {
            ActivateButton(index);
        }
    }

    /// <summary>
    /// Does nothing at the first page; otherwise it selects the first button of the target page.
    /// Example: moving to page 2 with 8 per page selects index 16.
    /// </summary>
    public override void MoveLeft()
    {
        int page = GetPage(-1);
        if (page == currentPage)
        {
            return;
        }
        selectedIndex = page * cardItemsOnPage;
        base.MoveLeft();
        ResetCardPositions();
    }

    public override void MoveRight()
    {
        int page = GetPage(1);
        if (page == currentPage)
        {
            return;
        }
        selectedIndex = page * cardItemsOnPage;
        base.MoveRight();
        ResetCardPositions();
    }

    /// <summary>
    /// A drag starts only when the pointer moves down in world space by more than the threshold,
    /// the opposite of the pool list.
    /// </summary>
    protected override bool BeginDrag(ref POINTER_INFO ptr)
    {
        Vector3 devicePos = Camera.main.ScreenToWorldPoint(ptr.devicePos);
        Vector3 origPos = Camera.main.ScreenToWorldPoint(ptr.origPos);
        if ((devicePos - origPos).y < -_dragTreshold)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The button is hidden while dragged and shown again on tap or when it is dropped outside the
    /// pool area.
    /// </summary>
    protected override void ButtonDragFirstTime(ref POINTER_INFO ptr)
    {
        GameObject cardItem = _cardItems[activeButtonIndex];
        cardItem.SetActiveRecursively(false);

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

    protected override void ButtonRelease(ref POINTER_INFO ptr)
    {
        bool isDropOnList = DeckEditor.Instance.cardPoolEdit.IsPointOnListArea(dragCard.position);

        if (isDropOnList)
        {
            int cardClass = GetCardClass(dragCard.gameObject);
            MoveCard(cardClass, activeButtonIndex);
        }
        else
        {
            GameObject cardItem = _cardItems[activeButtonIndex];
            cardItem.SetActiveRecursively(true);
        }
    }

    protected override void ButtonTap(ref POINTER_INFO ptr)
    {
        GameObject cardItem = _cardItems[activeButtonIndex];
        cardItem.SetActiveRecursively(true);
    }

    private int CardItemSorter(GameObject x, GameObject y)
    {
        Card cardX = x.GetComponent<IfCard>().Card;
        Card cardY = y.GetComponent<IfCard>().Card;
        return DeckEditor.CardSorter(cardX, cardY);
    }

    private int CardCountDataSorter(CardCountData x, CardCountData y)
    {
        Card cardX = CardManager.GetReferenceCard(x.cardClass);
        Card cardY = CardManager.GetReferenceCard(y.cardClass);

        return DeckEditor.CardSorter(cardX, cardY);
    }


}
