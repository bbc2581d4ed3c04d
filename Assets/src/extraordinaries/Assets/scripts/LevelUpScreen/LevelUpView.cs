/*
 * Runs the level-up reward screen. It shows an intro, then three reward card slots (common,
 * uncommon and rare) built from the RewardCards passed to InitRewards. The player can redraw or
 * unlock cards, paying influence, before accepting them. InitRewards must run before Start,
 * because Start reads rewardCards.level for the subtitle. Each card button sends one server
 * request and sets waitingServerResponse; the matching callback stores the new card in
 * rewardCards, refreshes its slot and hands the set to XPManager. Accepting goes through a
 * confirmation popup, then the accept reply fills CardStorage and destroys the view, while
 * ServerError turns known errors into popups.
 */
using UnityEngine;
using System;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries;
using GarbeRio.Extraordinaries.Server;


public class LevelUpView : MonoBehaviour {

    public GameObject MenuHeaderPrefab;
    MenuHeader menuHeader;

    public GameObject CardPrefab;
    /// <summary>
    /// The three slots are only created by InitializeCardRewardScreen, when the intro is first
    /// dismissed.
    /// </summary>
    IfZoomedCardReward commonCard;
    IfZoomedCardReward uncommonCard;
    IfZoomedCardReward rareCard;

    public Vector3 CommonCardPosition;
    public Vector3 UncommonCardPosition;
    public Vector3 RareCardPosition;

    public SpriteText commonStatus;
    public SpriteText uncommonStatus;
    public SpriteText rareStatus;

    public SpriteText commonRedrawPrice;
    public SpriteText uncommonRedrawPrice;
    public SpriteText rareRedrawPrice;

    /// <summary>
    /// Only uncommon and rare have unlock prices and unlock buttons; the common slot has no locked
    /// state here.
    /// </summary>
    public SpriteText uncommonUnlockPrice;
    public SpriteText rareUnlockPrice;

    public SpriteText influenceCounter;

    public float cardScale;

    public GameObject buttonUnlockUncommon;
    public GameObject buttonUnlockRare;
    public GameObject buttonRedrawCommon;
    public GameObject buttonRedrawUncommon;
    public GameObject buttonRedrawRare;

    public GameObject IntroScreen;
    public GameObject CardRewardScreen;

    /// <summary>
    /// Set by InitRewards. After each successful unlock or redraw, the new card id is written into
    /// its nullable slot.
    /// </summary>
    RewardCards rewardCards;
    /// <summary>
    /// Filled by CallbackUpdatePrices and only used to fill the price labels.
    /// </summary>
    RewardCardProductPrices prices;
    /// <summary>
    /// Holds the last popup built by ServerError; a new error popup is only built while this is
    /// null.
    /// </summary>
    Popup popup;
    /// <summary>
    /// Set when an unlock or redraw request is sent and cleared by the three card callbacks. While
    /// it is set, the redraw, unlock, exit and accept buttons do nothing, so at most one card
    /// request is outstanding.
    /// </summary>
    bool waitingServerResponse = false;

    // Use this for initialization
    void Start() {

        // Both requests are asynchronous; their callbacks fill the price labels and the influence
        // counter whenever the replies arrive.
        UpdatePrices();
        UpdateInfluenceCount();

        menuHeader = ((GameObject)Instantiate(MenuHeaderPrefab)).GetComponent<MenuHeader>();
        menuHeader.transform.parent = transform;
        menuHeader.transform.localPosition = new Vector3(menuHeader.transform.localPosition.x, menuHeader.transform.localPosition.y, -1);
        menuHeader.SetTitleText(Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_TITLE).ToUpper());
        menuHeader.SetSubtitleText(Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_SUBTITLE) + " " + rewardCards.level);

        // The card screen stays hidden until BackgroundPressed swaps it in for the intro.
        CardRewardScreen.SetActiveRecursively(false);

    }

    /// <summary>
    /// Stores the reference that every other method reads; it must be called before Start runs,
    /// because Start reads the level.
    /// </summary>
    public void InitRewards(RewardCards rewardCards) {

        this.rewardCards = rewardCards;

    }

    /// <summary>
    /// Builds the three slots and sets each one's face, buttons and status from rewardCards. A null
    /// uncommon or rare slot gets a hidden card, its unlock button and the level it unlocks at. A
    /// filled slot shows the card and its redraw button. The common slot has no else branch, so if
    /// it is null its card is only instantiated.
    /// </summary>
    private void InitializeCardRewardScreen() {

        menuHeader.SetTitleText(Translations.GetString(Translations.TranslationKey.MODE_SELECT_SCREEN_CHOOSE_HEADER).ToUpper());

        commonCard = InstantiateCard(CommonCardPosition);
        uncommonCard = InstantiateCard(UncommonCardPosition);
        rareCard = InstantiateCard(RareCardPosition);

        if (rewardCards.common != null) {
			SetCard((Int32)rewardCards.common, commonCard);
            // RotateShow and RotateHide get false while the screen is built, whereas the button
            // handlers and reply callbacks pass true.
            commonCard.RotateShow(false);
            buttonRedrawCommon.SetActiveRecursively(true);
            commonStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED);
        }

        if (rewardCards.uncommon != null) {
            SetCard((Int32)rewardCards.uncommon, uncommonCard);
            uncommonCard.RotateShow(false);
            buttonRedrawUncommon.SetActiveRecursively(true);
            buttonUnlockUncommon.SetActiveRecursively(false);
            uncommonStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED);

        }
        else {
            uncommonCard.RotateHide(false);
            buttonRedrawUncommon.SetActiveRecursively(false);
            buttonUnlockUncommon.SetActiveRecursively(true);
            // Uncommon slots open every 5 levels: at level 7 this gives 10, and at level 10 it
            // gives 15.
            int unlockLevel = UnlockRewardOnLevel(rewardCards.level, 5);
            uncommonStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_LOCKED)
                                  + ": " + Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED_AT_LEVEL, unlockLevel).ToUpper();
        }
        if (rewardCards.rare != null) {
            SetCard((Int32)rewardCards.rare, rareCard);
            rareCard.RotateShow(false);
            buttonRedrawRare.SetActiveRecursively(true);
            buttonUnlockRare.SetActiveRecursively(false);
            rareStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED);
        }
        else {
            rareCard.RotateHide(false);
            buttonRedrawRare.SetActiveRecursively(false);
            buttonUnlockRare.SetActiveRecursively(true);
            // Rare slots open every 10 levels, so level 3 gives 10 and level 10 gives 20.
            int unlockLevel = UnlockRewardOnLevel(rewardCards.level, 10);
            rareStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_LOCKED)
                                  + ": " + Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED_AT_LEVEL, unlockLevel).ToUpper();
        }

    }

    /// <summary>
    /// Returns the smallest multiple of levels strictly above currentLevel, counting up from
    /// currentLevel + 1. For example, currentLevel 12 and levels 5 tries 13 and 14, then stops at
    /// 15.
    /// </summary>
    private int UnlockRewardOnLevel(int currentLevel, int levels) {

        int unlockLevel = currentLevel + 1;
        if (unlockLevel % levels != 0) {
            do {
                unlockLevel++;
            } while (unlockLevel % levels != 0);
        }
        return unlockLevel;

    }

    /// <summary>
    /// Parents a new CardPrefab instance under this view at the given local position with uniform
    /// cardScale, and returns its IfZoomedCardReward component.
    /// </summary>
    private IfZoomedCardReward InstantiateCard(Vector3 localPosition) {

        GameObject card = ((GameObject)Instantiate(CardPrefab));
        card.transform.parent = transform;
        card.transform.localPosition = localPosition;
        card.transform.localScale = new Vector3(cardScale, cardScale, cardScale);
        return card.GetComponent<IfZoomedCardReward>();
    }

    /// <summary>
    /// Gets a copy of the card by id from CardManager and shows it in the given slot.
    /// </summary>
    public void SetCard(int cardId, IfZoomedCardReward zoomedCard) {

        Card card = CardManager.GetCopyOfCard(cardId);
        SetCard(card, zoomedCard);
    }

    /// <summary>
    /// ButtonCheckMarkPressed later reads the slot's Card to name the chosen rewards in its popup.
    /// </summary>
    public void SetCard(Card card, IfZoomedCardReward zoomedCard) {

        zoomedCard.Card = card;
        zoomedCard.RefreshColor();

    }

    #region Networking

    private void UpdatePrices() {
		
		MessageCreator._RewardCardProductPrices(new DelegateRewardCardProductPrices(CallbackUpdatePrices));
    }
    private void CallbackUpdatePrices(string error, RewardCardProductPrices productPrices) {

        // On failure the labels keep their old text and prices keeps its previous value; only the
        // error is logged.
        if (error == null) {

            prices = productPrices;

            // Each label shows the number followed by a space and a tilde, the same format as the
            // influence counter.
            commonRedrawPrice.Text = "" + prices.redrawCommon + " ~";
            uncommonRedrawPrice.Text = "" + prices.redrawUncommon + " ~";
            rareRedrawPrice.Text = "" + prices.redrawRare + " ~";
            uncommonUnlockPrice.Text = "" + prices.unlockUncommon + " ~";
            rareUnlockPrice.Text = "" + prices.unlockRare + " ~";
        }
        else {
            Debug.LogError(error);
        }
    }

    private void UpdateInfluenceCount() {

		// Called from Start and again right after each unlock or redraw request is sent, as a
		// separate request.
		MessageCreator._GetInfluence(new DelegateGetInfluence(DelegateUpdateInfluenceCount));
    }
    private void DelegateUpdateInfluenceCount(string error, int influence) {

        if (error == null) {
			
            influenceCounter.Text = "" + influence + " ~";
        }
        else {
            // Any error replaces the count with the connection error text, whatever the error
            // says.
            influenceCounter.Text = Translations.GetString(Translations.TranslationKey.OVERWORLD_NETWORKING_UNABLE_TO_CONNECT_SERVER);
        }

    }

    #endregion

    #region Listeners

    /// <summary>
    /// Only the first press acts: it hides the intro, shows the card screen and builds the cards.
    /// After that IntroScreen is inactive, so later presses are ignored.
    /// </summary>
    private void BackgroundPressed() {

        if (IntroScreen.active) {
            IntroScreen.SetActiveRecursively(false);
            CardRewardScreen.SetActiveRecursively(true);
            InitializeCardRewardScreen();
        }

    }

    private void ButtonUnlockUncommonCardPressed() {
        if (!waitingServerResponse) {
			
			// 1 is the value sent for uncommon. On success the callback, shared with the uncommon
			// redraw, swaps the unlock button for the redraw button.
			MessageCreator._UnlockCardReward(new DelegateCardReward(DelegateSetUncommonCard), 1, rewardCards.level);
			EventReporter.ReportEvent("PLAYER_UNLOCKS_CARD_AT_LEVEL_UP", true, false, "Rarity", "Uncommon");
           waitingServerResponse = true;
           UpdateInfluenceCount();
        }

    }
    private void ButtonUnlockRareCardPressed() {
        if (!waitingServerResponse) {
			
			MessageCreator._UnlockCardReward(new DelegateCardReward(DelegateSetRareCard), 2, rewardCards.level);
			EventReporter.ReportEvent("PLAYER_UNLOCKS_CARD_AT_LEVEL_UP", true, false, "Rarity", "Rare");
            waitingServerResponse = true;
            UpdateInfluenceCount();
        }
    }

    private void ButtonRedrawCommonCardPressed() {
        if (!waitingServerResponse) {
            // The card is hidden before the request goes out, and DelegateSetCommonCard shows it
            // again on both success and error.
            commonCard.RotateHide(true);
			// The event records the name of the card being replaced, read before the reply
			// overwrites rewardCards.common.
			EventReporter.ReportEvent("PLAYER_REROLLS_CARD_AT_LEVEL_UP", true, false, "Old Card", CardManager.GetCopyOfCard((Int32)rewardCards.common).Name, "Rarity", "Common");
			// 0, 1 and 2 are the values this view sends for common, uncommon and rare.
			MessageCreator._RedrawCardReward(new DelegateCardReward(DelegateSetCommonCard), 0, rewardCards.level);
            waitingServerResponse = true;
            UpdateInfluenceCount();
        }
    }

    private void ButtonRedrawUncommonCardPressed() {
        if (!waitingServerResponse) {
            uncommonCard.RotateHide(true);
			EventReporter.ReportEvent("PLAYER_REROLLS_CARD_AT_LEVEL_UP", true, false, "Old Card", CardManager.GetCopyOfCard((Int32)rewardCards.uncommon).Name, "Rarity", "Uncommon");
			MessageCreator._RedrawCardReward(new DelegateCardReward(DelegateSetUncommonCard), 1, rewardCards.level);
            waitingServerResponse = true;
            UpdateInfluenceCount();
        }
    }

    private void ButtonRedrawRareCardPressed() {
        if (!waitingServerResponse) {
            rareCard.RotateHide(true);
			EventReporter.ReportEvent("PLAYER_REROLLS_CARD_AT_LEVEL_UP", true, false, "Old Card", CardManager.GetCopyOfCard((Int32)rewardCards.rare).Name, "Rarity", "Rare");
			MessageCreator._RedrawCardReward(new DelegateCardReward(DelegateSetRareCard), 2, rewardCards.level);
            waitingServerResponse = true;
            UpdateInfluenceCount();
        }
    }

    private void ButtonExitPressed() {

        if (!waitingServerResponse) {
            DestroyView();
        }
    }

    /// <summary>
    /// Lists the chosen cards in a confirmation popup. The answer goes to
    /// PopupHandlerRewardsAccepted, which sends the accept request only when it is true.
    /// </summary>
    private void ButtonCheckMarkPressed() {

        if (!waitingServerResponse) {
            string message = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_ACCEPT_QUESTION);
            // The common card's name is always included, so commonCard must hold a card; uncommon
            // and rare names are added only when set.
            message += " " + Translations.GetString(commonCard.Card.NameKey);
            if (uncommonCard.Card != null)
            {
                message += ", " + Translations.GetString(uncommonCard.Card.NameKey);
            }
            if (rareCard.Card != null)
            {
                message += ", " + Translations.GetString(rareCard.Card.NameKey);
            }
            SimplePopup popup = SimplePopup._PopupSmall();
            popup.Initialize(PopupHandlerRewardsAccepted, "", message, false, -30, true, Translations.GetString(Translations.TranslationKey.REWARD_APPROVE), 
                             true, Translations.GetString(Translations.TranslationKey.REWARD_RETURN), true, true);
        }
    }

    /// <summary>
    /// Handles the common redraw reply. Either way the card hidden by the button handler is shown
    /// again (the old card on error), and waitingServerResponse is cleared at the end so the
    /// buttons work again.
    /// </summary>
    private void DelegateSetCommonCard(string error, int cardclass) {

        if (error != null) {
            ServerError(error);
            commonCard.RotateShow(true);
        }
        else {
            rewardCards.common = (Int32)cardclass;
			SetCard(cardclass, commonCard);
			commonCard.RotateShow(true);

			// XPManager is handed the updated set after every successful change.
			XPManager.Instance.ReplaceRewardCards(rewardCards);
        }

        waitingServerResponse = false;
    }

    /// <summary>
    /// Serves both the uncommon unlock reply and the uncommon redraw reply. On success it also
    /// switches the slot to its unlocked state, which changes nothing for a redraw except the card.
    /// </summary>
    private void DelegateSetUncommonCard(string error, int cardclass) {

        if (error != null) {
			ServerError(error);
            uncommonCard.RotateShow(true);
        }
        else {
            rewardCards.uncommon = (Int32)cardclass;
            SetCard(cardclass, uncommonCard);
            buttonRedrawUncommon.SetActiveRecursively(true);
            buttonUnlockUncommon.SetActiveRecursively(false);
            uncommonStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED);
			uncommonCard.RotateShow(true);
			XPManager.Instance.ReplaceRewardCards(rewardCards);
        }
        waitingServerResponse = false;
    }

    /// <summary>
    /// Does the same as DelegateSetUncommonCard, for the rare slot.
    /// </summary>
    private void DelegateSetRareCard(string error, int cardclass) {

        if (error != null) {
			ServerError(error);
			rareCard.RotateShow(true);
        }
        else {
            rewardCards.rare = (Int32)cardclass;
            SetCard(cardclass, rareCard);
            buttonRedrawRare.SetActiveRecursively(true);
            buttonUnlockRare.SetActiveRecursively(false);
            rareStatus.Text = Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_STATUS_UNLOCKED);
			rareCard.RotateShow(true);
			XPManager.Instance.ReplaceRewardCards(rewardCards);
        }
        waitingServerResponse = false;
    }

    /// <summary>
    /// Reply to the accept request. On success, each non-null card in the server's rewards is added
    /// to the card pool and XPManager is told the rewards are claimed. The collection tutorial
    /// starts at level 5 if it is not done yet, and the view is destroyed. On error only a popup
    /// may appear and the view stays.
    /// </summary>
    private void DelegateAcceptRewards(string error, RewardCards rewards) {

        if ( error != null ) {
			ServerError(error);
        }
        else {
			
			if(rewards.common != null) {
				CardStorage.Instance.AddCardToPool((Int32)rewards.common);
			}
			
			if(rewards.uncommon != null) {
				CardStorage.Instance.AddCardToPool((Int32)rewards.uncommon);
			}
			
			if(rewards.rare != null) {
				CardStorage.Instance.AddCardToPool((Int32)rewards.rare);
			}
			XPManager.Instance.RewardsClaimed();
			
			// check tutorial
			if(rewards.level==5 && !TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.MY_COLLECTION)) {
				TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.MY_COLLECTION;
				StateMachine.Trigger(SM_EVENTS.TutorialScreen);
			}
			
			DestroyView();
        }
    }
    #endregion

    /// <summary>
    /// Deactivating first makes the view vanish at once, since Unity's Destroy only takes effect
    /// after the current frame's update.
    /// </summary>
    private void DestroyView() {

        gameObject.SetActiveRecursively(false);
        Destroy(gameObject);

    }

    /// <summary>
    /// Picks a popup by searching the error text for known phrases; other errors get no popup.
    /// Every error is logged, whether or not a popup is shown.
    /// </summary>
    private void ServerError(string error) {

        if (popup == null) {
            // This popup offers No and Yes, and the answer is routed to PopupHandlerGoToShop.
            if (error.Contains("Not enough influence")) {
                popup = Popup._Create();
                popup.InputHandler = PopupHandlerGoToShop;
                popup.Message = Translations.GetString(Translations.TranslationKey.ALERT_INFLUENCE_NOT_ENOUGH_QUESTION);
                popup.AddButton(new string[] { Translations.GetString(Translations.TranslationKey.NO) 
                                              , Translations.GetString(Translations.TranslationKey.YES) });
                popup.DestroySelf = true;
                popup.Z = -35f;
            }
            if (error.Contains("Rewards already accepted")) {
                popup = Popup._Create();
                popup.Message = Translations.GetString(Translations.TranslationKey.LEVEL_UP_ALREADY_ACCEPTED_REWARDS_ERROR);
                popup.AddButton(Translations.GetString(Translations.TranslationKey.OK));
                popup.Z = -35f;
                popup.DestroySelf = true;
            }
            if (error.Contains("Unable to connect server")) {
                popup = Popup._Create();
                popup.Message = Translations.GetString(Translations.TranslationKey.OVERWORLD_NETWORKING_UNABLE_TO_CONNECT_SERVER)
                              + "\n" + Translations.GetString(Translations.TranslationKey.LEVEL_UP_SCREEN_TRY_AGAIN);
                Debug.Log(popup.Message);
                popup.AddButton(Translations.GetString(Translations.TranslationKey.OK));
                popup.Z = -35f;
                popup.DestroySelf = true;
            }
        }

        Debug.LogError(error);
    }

    #region Popup Responses

    /// <summary>
    /// The accept request sends rewardCards.level; the server's reply, not the local rewardCards,
    /// decides which cards are added.
    /// </summary>
    private void PopupHandlerRewardsAccepted(bool accepted) {
        if(accepted) {
			MessageCreator._AcceptCardRewards(new DelegateAcceptRewardCards(DelegateAcceptRewards), rewardCards.level);
        }
    }
    private void PopupHandlerUserAcceptRewards(Popup sender, int buttonPressed) {

    }

    /// <summary>
    /// Case 1 matches the first added button, No, and does nothing; case 2, Yes, opens the
    /// influence shop.
    /// </summary>
    private void PopupHandlerGoToShop(Popup sender, int buttonPressed) {
        switch (buttonPressed) {
            case 1:
                break;
            case 2:
                StateMachine.Trigger( SM_EVENTS.ShopScreenInfluence);
                break;
        }
    }

    private void PopupResponseGoToShop(bool response) {
        Debug.Log("Go to influence shop: " + response);

    }

    private void PopupResponseRewardsAlreadyAccepted() {


    }

    private void PopupResponseConnectionFailed() {


    }
    #endregion
}
