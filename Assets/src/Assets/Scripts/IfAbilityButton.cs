/*
 * Shows, hides, labels and enables an ability button as the main UI mode changes.
 * HandleUIModeChanged turns each mode being entered into a ChangeButtonActive call that shows the
 * button with a label index; leaving such a mode makes a call that hides it. In card inspect mode,
 * ChangeButtonActive also checks the inspected card: whether it has an ability, the hero or
 * creature activation rules, once-per-game use, whether the cost can be paid, and who owns it.
 * UIModeChanged is only subscribed once GameStarting fires, so Start must run before the game
 * starts.
 */
using GarbeRio.GameEngine;
using UnityEngine;

public class IfAbilityButton : MonoBehaviour
{
    public enum LocalOrOpponent {
        LOCAL,
        OPPONENT
    };

    public LocalOrOpponent localOrOpponent;
    private IfTargeting targeting;
    private SpriteText buttonText;

    /// <summary>
    /// Hidden is 40 units to the left of visible and farther from the camera.
    /// </summary>
    private Vector3 hiddenPosition = new Vector3(-46.624355f, -10.13728f, 5f);
    private Vector3 visiblePosition = new Vector3(-6.624355f, -10.13728f, 1.656f);

    private MainGameUIController mainGameUIController;

    void Start()
    {
        // Both child names must exist. FindChild returns null for a missing child, and the
        // GetComponent call would then throw.
        targeting = gameObject.transform.FindChild("Ability targeting").GetComponent<IfTargeting>();
        buttonText = gameObject.transform.FindChild("Ability-Button Text").GetComponent<SpriteText>();
        mainGameUIController = MainGameUIController.Instance;

        // The button starts off screen; only a selection or inspect mode brings it in.
        ShowButton(false);
        Game.Instance.GameStarting += HandleGameStarting;
    }

    private void OnDisable() {
        if (Game.Instance != null) {
            Game.Instance.GameStarting -= HandleGameStarting;
        }

        MainGameUIController.UIModeChanged -= HandleUIModeChanged;
    }

    private void HandleGameStarting() {
        MainGameUIController.UIModeChanged += HandleUIModeChanged;
    }

    private void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode) {
        // The targeting animation stops on every callback, even when the mode did not change;
        // ChangeButtonActive may start it again.
        targeting.StopAnimation();
        if (newMode == oldMode) {
            return;
        }

        // Label 1 is the sacrifice text and label 2 the already-used text. ENEMY_HERO_SELECTION
        // breaks instead of returning, so it also runs the oldMode switch. From ABILITY_ACTIVATION
        // the button stays shown, but from, for example, SACRIFICE_SELECTION it is hidden again
        // right away.
        switch (newMode) {
            case MainGameUIController.UI_MODE.ABILITY_ACTIVATION:
                ChangeButtonActive(2, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.SACRIFICE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.HERO_SELECTION:
                ChangeButtonActive(2, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.ANY_CREATURE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.FRIENDLY_CREATURE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.ENEMY_HERO_SELECTION:
                ChangeButtonActive(2, true, true, false, true);
                break;
			case MainGameUIController.UI_MODE.ANY_NODE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.NEUTRAL_NODE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.ADJACENT_ENEMY_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.ADJACENT_FRIENDLY_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
			case MainGameUIController.UI_MODE.ANY_ADJACENT_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            // Only inspect mode passes isModeInspect, so only here is the label and enabled state
            // decided by the inspected card.
            case MainGameUIController.UI_MODE.CARD_INSPECT:
                ChangeButtonActive(2, true, true, true, true);
                return;
            case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
                return;
            default:
                break;
        }

        // Leaving a mode hides the button. The exception for ABILITY_ACTIVATION takes effect only
        // when moving to ENEMY_HERO_SELECTION, since CARD_INSPECT has already returned above.
        switch(oldMode) {
            case MainGameUIController.UI_MODE.ABILITY_ACTIVATION:
                if (newMode != MainGameUIController.UI_MODE.CARD_INSPECT && newMode != MainGameUIController.UI_MODE.ENEMY_HERO_SELECTION) {
                    ChangeButtonActive(2, false, false, false, false);
                }
                break;
            case MainGameUIController.UI_MODE.SACRIFICE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.HERO_SELECTION:
                ChangeButtonActive(2, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.ANY_CREATURE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.FRIENDLY_CREATURE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.ENEMY_HERO_SELECTION:
                ChangeButtonActive(2, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.ANY_NODE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.NEUTRAL_NODE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.ADJACENT_ENEMY_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ADJACENT_FRIENDLY_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
			case MainGameUIController.UI_MODE.ANY_ADJACENT_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            // Leaving inspect resets the label to the choose-a-card text while hiding.
            case MainGameUIController.UI_MODE.CARD_INSPECT:
                ChangeButtonActive(4, false, false, false, false);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// A time of zero makes the move immediate rather than animated.
    /// </summary>
    private void ShowButton(bool show)
    {
        if (!show)
        {            
            iTween.MoveTo(gameObject, hiddenPosition, 0f);
        }
        else
        {
            iTween.MoveTo(gameObject, visiblePosition, 0f);
        }
    }

    /// <summary>
    /// textIndex picks the label and can be overridden by the card checks below; show only moves
    /// the button, and buttonEnabled sets whether it can be pressed.
    /// </summary>
    private void ChangeButtonActive(int textIndex, bool buttonEnabled, bool allowTargeting, bool isModeInspect, bool show)
    {
        Card card = null;

        // The selected card is used first; with nothing selected, the hero card is inspected.
        if (isModeInspect) {
            if (mainGameUIController != null) {
                if (mainGameUIController.SelectedCard() != null) {
                    card = mainGameUIController.SelectedCard();
                } else {
                    card = mainGameUIController.HeroCard;
                }
            }

            if (card != null && card.Ability != null) { // needed for pass ability
                if (card is Hero) {
                    if (!Customization.HeroCanActivateAbility(card as Hero)) {
                        buttonEnabled = false;
                        allowTargeting = false;
                        textIndex = 3; //can"t activate right now
                    }
                } else {
                    // A used once-per-game ability shows label 3; a creature that cannot activate
                    // now shows label 2. Hero cards are judged only by HeroCanActivateAbility.
                    if (card.Ability.oncePerGame && card.Ability.usedThisGame) {
                        buttonEnabled = false;
                        allowTargeting = false;
                        textIndex = 3; //can"t activate right now
                    } else if (!Customization.CreatureCanActivateAbility(card as Creature)) {
                        buttonEnabled = false;
                        allowTargeting = false;
                        textIndex = 2; //already activated this
                    }
                }
            } else {
                buttonEnabled = false;
                allowTargeting = false;
                textIndex = 4; // choose card
            }
        }

        // Builds an additive effect of negated costs, so a resource cost of 3 and a domination
        // cost of 1 gives PlayerStats(-3, -1). The return value of ApplyPlayerEffect is taken as
        // whether the local player can pay.
        if (card != null && card.Ability != null) {
            PlayerEffect pEffect = new PlayerEffect();
            pEffect.type = PlayerEffect.TYPE.ADDITIVE;
            pEffect.pEffect = new PlayerStats(-card.Ability.resourceCost, -card.Ability.dominationCost);

            bool isPossible = Game.Instance.LocalPlayer.ApplyPlayerEffect(pEffect, null, debugMode: true); // we want to know if the player can pay for the ability if they had full domination
            if (!isPossible) {
                buttonEnabled = false;
                allowTargeting = false;
            }
        }

        // The opponent's card can be inspected, but its button cannot be pressed; its label is
        // left as chosen above.
        if (card != null && card.Owner != Game.Instance.LocalPlayerID) {
            allowTargeting = false;
            buttonEnabled = false;
        }

        //set text
        if (textIndex == 1) {
            // sacrifice some creatures first
            buttonText.Text = Translations.GetString(1397).ToUpper();
        } else if (textIndex == 2) {
            // already used ability
            buttonText.Text = Translations.GetString(1199).ToUpper();
        } else if (textIndex == 3) {
            // can't activate right now
            buttonText.Text = Translations.GetString(1200).ToUpper();
        } else if (textIndex == 4) {
            // choose a card
            buttonText.Text = Translations.GetString(1).ToUpper();
        }

        // Any textIndex other than 1 to 4 leaves the current label unchanged.
        if (allowTargeting) {
            targeting.StartAnimation();
        } else {
            targeting.StopAnimation();
        }

        // Sets whether the button can be pressed, then moves it on or off screen whatever the
        // result of the checks.
        gameObject.GetComponent<UIButton>().controlIsEnabled = buttonEnabled;
        ShowButton(show);
    }
}
