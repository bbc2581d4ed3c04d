/*
 * A side panel that slides in to show an enlarged copy of one card with its ability text, and
 * slides out again. For creatures it also adds up to three small clickable marker cards around the
 * picture, chosen by comparing the creature's active stats with its persistent stats. Start takes
 * the editor-placed position as the on-screen spot, parks the panel off to the right and
 * subscribes to UI mode changes. BringIn rebuilds the contents through Setup only when the card
 * differs from the one shown, then tweens the panel in. Dismiss tweens it out and clears the
 * selection, so the next BringIn rebuilds even for the same card.
 */
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.GameEngine;

public class CreatureInspector : MonoBehaviour
{
    /// <summary>
    /// Parent of the enlarged card copy; its children are destroyed at the start of every Setup.
    /// </summary>
    public Transform cardPicture;

    public GameObject abilityMarkerPrefab, cardStatIndicatorPrefab;
    public SpriteText abilityText;

    /// <summary>
    /// Tween duration in seconds, used for both sliding in and sliding out.
    /// </summary>
    public float timeToMoveIn;
    /// <summary>
    /// Degrees between neighbouring markers; NextPosition rotates by the negative of this about the
    /// z axis.
    /// </summary>
    public float permEffectAngle = 38;
    /// <summary>
    /// Local position of the first marker relative to the card copy; its length is the radius of
    /// the circle the markers sit on.
    /// </summary>
    public Vector3 permEffectOrigin;

    Vector3 hiddenPosition, visiblePosition;

    
    /// <summary>
    /// Stops BringIn from restarting the slide-in tween while the panel is already shown.
    /// </summary>
    bool visible;

    /// <summary>
    /// Card currently shown; null after Dismiss.
    /// </summary>
    Card selectedCard;

    // Use this for initialization
    void Start()
    {
        // Start must run before anything moves the panel, because the scene position it finds here
        // becomes the visible position.
        visiblePosition = gameObject.transform.position;
        // The x is twice the camera's orthographic size, the full view height, which puts the
        // panel to the right of the screen: size 5 gives x = 10, with y and z kept.
        hiddenPosition = new Vector3(Camera.main.orthographicSize * 2, gameObject.transform.position.y, gameObject.transform.position.z);
        gameObject.transform.position = hiddenPosition;
        MainGameUIController.UIModeChanged += HandleUIModeChanged;
    }

    void OnDisable() {
        // Unsubscribing here stops mode-change events from reaching a disabled panel.
        MainGameUIController.UIModeChanged -= HandleUIModeChanged;
    }

    void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
    {
        if (newMode == oldMode) return;
        // Leaving card-inspect mode hides the panel unless the new mode is the zoomed card view,
        // so clicking a marker to zoom in on it leaves the inspector in place.
        if (oldMode == MainGameUIController.UI_MODE.CARD_INSPECT && newMode != MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW) {
            // Dismiss
            Dismiss();
        }
    }
    
    public void BringIn(Card card) {
        // A discard pile view is left first so the panel does not appear on top of it.
        if (MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.DISCARD_PILE ||
            MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE)
        {
            MainGameUIController.Instance.ReturnToPreviousMode();
        }
        // Asking for the same card again skips the rebuild and keeps the existing picture and
        // markers.
        if (card != selectedCard) {
            Setup(card);
        }
        if (!visible) {
            // Cancels any hide tween still running so the two moves do not fight.
            iTween.Stop(gameObject);
            iTween.MoveTo(gameObject, visiblePosition, timeToMoveIn);
            visible = true;
        }
    }    

    void Setup(Card card) {
        selectedCard = card;

        // Remove the previous picture
        for (int i = 0; i < cardPicture.childCount; i++) {
            Destroy(cardPicture.GetChild(i).gameObject);
        }

        // Use a non-interactive copy of the minicard version of the prefab.
        GameObject copy = CardToPrefab.GetSimpleUIButtonInstance(card);
        copy.name = "CreatureInspector image";
        // Parenting before zeroing localPosition centres the copy on cardPicture.
        copy.transform.parent = cardPicture;
        copy.transform.localPosition = Vector3.zero;

        // Builds a cost prefix, "#" after the resource cost and "@" after the domination cost,
        // then adds ": " only if a cost was written. A resource cost of 3 with no domination cost
        // gives "3# : ".
        abilityText.Text = string.Empty;
        if(card.Ability != null) {
            abilityText.Text = string.Empty;
            bool hasCost = false;
            if(card.Ability.TotalResourceCost() > 0) {
                abilityText.Text = card.Ability.TotalResourceCost() + "# ";
                hasCost = true;
            }
            if(card.Ability.dominationCost > 0) {
                abilityText.Text = card.Ability.dominationCost + "@ ";
                hasCost = true;
            }
            if(hasCost) {
                abilityText.Text += ": ";
            }
        }
        // Key 0 is skipped; each translated description is followed by a space.
        List<int> abilityDescriptions = card.GetAbilityDescriptionTranslationKeys();
        foreach (int keyValue in abilityDescriptions) {
            if (keyValue != 0) {
                abilityText.Text += (Translations.GetString(keyValue) + " ");
            }
        }

        if (card is Creature) {
            CreatureStats activeStats = (card as Creature).GetActiveStats() as CreatureStats;
            CreatureStats persistentStats = (card as Creature).GetPersistentStats() as CreatureStats;
            // Marker slot; it advances one step after each marker placed.
            Vector3 nextPermStat = permEffectOrigin;

            // First group, at most one marker: ability blocked and no movement gives card 74.
            // Otherwise, no movement this turn while the persistent stats allow some gives card 90
            // or card 4.
            if(activeStats.canUseAbility == false && activeStats.movementPoints == 0) {
                // Every marker follows this pattern. A menu mini-card of a card copy is scaled to
                // half width and height and parented to the card copy, so the next Setup destroys
                // it with the picture. Clicking it opens a zoomed view of a fresh copy of the same
                // card.
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(74), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(74)));
            }
            else if(activeStats.movementPoints == 0 && persistentStats.movementPoints > 0) {
                List<Node> adjacentNodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode);
                // TrueForAll holds when no adjacent node holds a hero owned by someone else,
                // including when there are no adjacent nodes. That case picks card 90; a
                // neighbouring enemy hero picks card 4.
                if(adjacentNodes.TrueForAll((N) => N.Card == null || !(N.Card.CardClass == GameConstants.CARD_CLASS.HERO && N.Card.Owner != card.Owner))) {
                    GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(90), true);
                    marker.transform.localScale = new Vector3(.5f,.5f,1);
                    marker.transform.parent = copy.transform;
                    marker.transform.localPosition = nextPermStat;
                    NextPosition(ref nextPermStat);
                    UIButton button = marker.GetComponent<UIButton>();
                    button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(90)));
                }
                else {
                    GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(4), true);
                    marker.transform.localScale = new Vector3(.5f,.5f,1);
                    marker.transform.parent = copy.transform;
                    marker.transform.localPosition = nextPermStat;
                    NextPosition(ref nextPermStat);
                    UIButton button = marker.GetComponent<UIButton>();
                    button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(4)));
                }
            }

            // Second group: a changed card class adds one marker, and only for the three original
            // classes listed below.
            if (card.OriginalCardClass != card.CardClass) {
                if (card.OriginalCardClass == GameConstants.CARD_CLASS.FIREBALL) {
                    GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(91), true);
                    marker.transform.localScale = new Vector3(.5f,.5f,1);
                    marker.transform.parent = copy.transform;
                    marker.transform.localPosition = nextPermStat;
                    NextPosition(ref nextPermStat);
                    UIButton button = marker.GetComponent<UIButton>();
                    button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(91)));
                }
                else if (card.OriginalCardClass == GameConstants.CARD_CLASS.ROCK_OGRE) {
                    GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(24), true);
                    marker.transform.localScale = new Vector3(.5f,.5f,1);
                    marker.transform.parent = copy.transform;
                    marker.transform.localPosition = nextPermStat;
                    NextPosition(ref nextPermStat);
                    UIButton button = marker.GetComponent<UIButton>();
                    button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(24)));
                }
                else if (card.OriginalCardClass == GameConstants.CARD_CLASS.WIND_SPIRIT) {
                    GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(138), true);
                    marker.transform.localScale = new Vector3(.5f,.5f,1);
                    marker.transform.parent = copy.transform;
                    marker.transform.localPosition = nextPermStat;
                    NextPosition(ref nextPermStat);
                    UIButton button = marker.GetComponent<UIButton>();
                    button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(138)));
                }
            }
            
            // Third group is an else-if chain, so at most one marker appears and the order sets
            // priority. drawCardsWhenDestroyed equal to 3 wins over every later test.
            if(activeStats.drawCardsWhenDestroyed == 3) {
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(149), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(149)));
            }
            else if(activeStats.canConquer == false && activeStats.strength - persistentStats.strength >= 2 && card.CardClass != GameConstants.CARD_CLASS.DEMON_HUNTER && card.CardClass != GameConstants.CARD_CLASS.ASSASSIN_BUG) {
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(121), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(121)));
            }
            else if(activeStats.destroyedEndOfTurn != null) {
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(144), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(144)));
            }
            else if(activeStats.removeWhenDestroyed == true) {
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(131), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(131)));
            }
            else if(activeStats.canConquer == false && card.CardClass != GameConstants.CARD_CLASS.DEMON_HUNTER && card.CardClass != GameConstants.CARD_CLASS.ASSASSIN_BUG) {
                // Reached for a creature that cannot conquer only when none of the earlier tests
                // matched, for example with a strength rise of just 1.
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(147), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(147)));
            }
            else if(card.Ability != null && activeStats.canUseAbility == true && card.Ability.TotalResourceCost() - CardManager.GetCopyOfCard(card.CardClass).Ability.resourceCost >= 2) {
               
                GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(146), true);
                marker.transform.localScale = new Vector3(.5f,.5f,1);
                marker.transform.parent = copy.transform;
                marker.transform.localPosition = nextPermStat;
                NextPosition(ref nextPermStat);
                UIButton button = marker.GetComponent<UIButton>();
                button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(146)));
            }
            else if(activeStats.cannotDealDamageForTurns != null) {
                // The field is nullable; a marker is added only for a value above zero.
                if(activeStats.cannotDealDamageForTurns != null && activeStats.cannotDealDamageForTurns > 0) {
                    GameObject marker = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(148), true);
                    marker.transform.localScale = new Vector3(.5f,.5f,1);
                    marker.transform.parent = copy.transform;
                    marker.transform.localPosition = nextPermStat;
                    NextPosition(ref nextPermStat);
                    UIButton button = marker.GetComponent<UIButton>();
                    button.AddValueChangedDelegate((x) => MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(148)));
                }
            }
        }
        else if(card is Hero) {
            // Only these three factions get extra text. It is taken from the first hero in
            // CardManager.GetAllHeroes with the same class and appended directly after the
            // descriptions.
            if(card.Faction == GameConstants.Faction.PRIMAL || card.Faction == GameConstants.Faction.DOMINION || card.Faction == GameConstants.Faction.NETHER) {
                foreach(Hero H in CardManager.GetAllHeroes()) {
                    if((card as Hero).CardClass == H.CardClass) {
                        abilityText.Text += Translations.GetString(H.HeroAbilityDescriptionKey);
                        break;
                    }
                }
            }
        }
    }

    void NextPosition(ref Vector3 oldPosition)
    {
        // The rotation keeps the vector's length, so successive markers lie on one circle around
        // the card copy's origin, permEffectAngle degrees apart. With the default 38 and at most
        // three markers, they span 76 degrees.
        Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(-permEffectAngle, Vector3.forward), Vector3.one);
        oldPosition = rotationMatrix.MultiplyVector(oldPosition);
    }

    public void Dismiss() {
        // Stopping first lets a dismiss cut short a slide-in that is still running.
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, hiddenPosition, timeToMoveIn);
        visible = false;
        // Clearing the selection makes the next BringIn rebuild the contents even if it shows the
        // same card.
        selectedCard = null;
    }
}
