/*
 * Drives the targeting animation and the name label of one hero button, which is either the local
 * player's or the opponent's as set by localOrOpponent. Start finds the two child objects and
 * subscribes to game start. The game-start handler fills in the hero name and from then on listens
 * for UI mode changes, which animate the button while heroes can be selected. In a tutorial,
 * particle events start and stop the same animation for the local button. OnDisable removes every
 * subscription made.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class IfHeroButton : MonoBehaviour
{
    public enum LocalOrOpponent { LOCAL, OPPONENT }


    public LocalOrOpponent localOrOpponent;
    IfTargeting targeting;
    SpriteText heroName;
    bool isTutorial = false;

    
    void Start()
    {
        // Both children must exist under this object with exactly these names; otherwise FindChild
        // returns null and the GetComponent call throws.
        targeting = (IfTargeting)gameObject.transform.FindChild("Hero targeting").GetComponent<IfTargeting>();
        heroName = (SpriteText)gameObject.transform.FindChild("Hero name").GetComponent <SpriteText>();

        Game.Instance.GameStarting += HandleGameStarting;

        // Tutorial events are subscribed only if the tutorial had already started when Start ran;
        // isTutorial records this so OnDisable removes exactly those handlers.
        if(TutorialManager.GameStarted)
        {
            TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
            TutorialUIController.HideTutorialParticlesEvent += HideTutorialParticlesHandler;
            isTutorial = true;
        }
    }


    void OnDisable()
    {
        if(Game.Instance != null)
            Game.Instance.GameStarting -= HandleGameStarting;
        // Removing a handler that was never added does nothing, so this is fine even if the game
        // never started.
        MainGameUIController.UIModeChanged -= HandleUIModeChanged;
        if(isTutorial)
        {
            TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
            TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;
            isTutorial = false;
        }
    }


    void HandleGameStarting()
    {
        MainGameUIController.UIModeChanged += HandleUIModeChanged;
        // The name comes from the chosen player's hero card translation key and is upper-cased.
        if(localOrOpponent == LocalOrOpponent.LOCAL)
            heroName.Text = Translations.GetString(Game.Instance.LocalPlayer.HeroCard.NameKey).ToUpper();
        else
            heroName.Text = Translations.GetString(Game.Instance.OpposingPlayer.HeroCard.NameKey).ToUpper();
    }


    void HandleUIModeChanged(MainGameUIController.UI_MODE newMode,
                             MainGameUIController.UI_MODE oldMode)
    {
        // Stopping first means any mode change ends the animation, and it restarts only when the
        // new mode is HERO_SELECTION.
        targeting.StopAnimation();
        if(newMode == MainGameUIController.UI_MODE.HERO_SELECTION)
            targeting.StartAnimation();
    }


    void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
    {
        // The tutorial events are static and can outlive this component; Unity's overloaded
        // equality makes a destroyed component compare equal to null, so such calls return here.
        if(this==null)
            return;

        // Only the local hero button reacts to the HERO_BUTTON particle; the opponent's button
        // ignores it.
        if(localOrOpponent != LocalOrOpponent.LOCAL)
            return;
        if(particle == TutorialParticles.PARTICLE.HERO_BUTTON)
            targeting.StartAnimation();
    }


    void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
    {
        if(this==null)
            return;

        if(localOrOpponent != LocalOrOpponent.LOCAL)
            return;
        // Mirrors the show handler with the same guards, but stops the animation instead.
        if(particle == TutorialParticles.PARTICLE.HERO_BUTTON)
            targeting.StopAnimation();
    }
}
