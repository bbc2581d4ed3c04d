using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.GameEngine;

// IfStatCounter class.
// mostly a helper class for NumberDisplay this class
// adds smooth count transitions from current number
// to the target number. The counting is based on a countdown.
// On top of this, this class also adds animated flash effect when the number
// starts changing. Finally, this class with its static enum variables is also
// used to configure behaviour that the tutorial tips need. This class allows
// flexibility in that it can keep track of stats of different players as well as
// different types of stats.

public class IfStatCounter : MonoBehaviour
{
    public enum STATS {
        RESOURCES,
        DOMINATION,
        DECK,
        GRAVEYARD,
        HAND
    }

    public enum SelectionType {
        FIXED, // use the below specified who instead of "who's turn it is"
        LOCAL,
        REMOTE
    }

    // private variables
    NumberDisplay number;

    /// <summary>
    /// True while StartCountChange is stepping; ChangeCount then only moves the target.
    /// </summary>
    bool changing;
    List<int> changes;
    int currentCount;
    int changeTo;
    PackedSprite flash;
    bool continuousFlashing;

    // public variables
    public SelectionType playerType; // whose stat this is to observe
    public Player.PLAYER_ID fixedWhoseStat; // this is needed for the player to figure out whose turn it is when it is not explicitly "local/remote" based on "wehmIsLocalPlayer".
    public STATS statType = STATS.RESOURCES; // which stat to display

    void Start () {
        number = gameObject.GetComponent<NumberDisplay>();
        // Only resources and domination follow player-effect events; card counts subscribe in
        // FinishInit, where the player is resolved.
        if (statType == STATS.RESOURCES || statType == STATS.DOMINATION){
            RegisterEventHandlers();
        }
        
        // The same flag guards removal in OnDisable, so the handlers are only removed when it
        // gives the same answer there.
        if (TutorialManager.GameStarted) {
            TutorialUIController.StartContinuousFlashingEvent += StartContinuousFlashingHandler;
            TutorialUIController.StopContinuousFlashingEvent += StopContinuousFlashingHandler;
        }
        // Stats are first read in FinishInit, on GameStarting, not here.
        Game.Instance.GameStarting += FinishInit;
    }

    public void RegisterEventHandlers(){
        Customization.PlayerReceivedEffectFromNodeEvent += HandlePlayerEffectFromNode;
        Customization.PlayerReceivedEffectFromCreatureEvent += HandlePlayerEffectFromCreature;
        Customization.PlayerReceivedEffectFromSpellEvent += HandlePlayerEffectFromSpell;
        Customization.PlayerReceivedEffectEvent += HandlePlayerReceivedEffectEvent;
    }

    /// <summary>
    /// Removing a handler that was never added does nothing, so all four are removed whatever
    /// statType subscribed.
    /// </summary>
    void OnDisable() {
        Customization.PlayerReceivedEffectFromNodeEvent -= HandlePlayerEffectFromNode;
        Customization.PlayerReceivedEffectFromCreatureEvent -= HandlePlayerEffectFromCreature;
        Customization.PlayerReceivedEffectFromSpellEvent -= HandlePlayerEffectFromSpell;
        Customization.PlayerReceivedEffectEvent -= HandlePlayerReceivedEffectEvent;

        if (TutorialManager.GameStarted) {
            TutorialUIController.StartContinuousFlashingEvent -= StartContinuousFlashingHandler;
            TutorialUIController.StopContinuousFlashingEvent -= StopContinuousFlashingHandler;
        }
        if (Game.Instance != null)
        {
            Game.Instance.GameStarting -= FinishInit;
        }
    }

    /// <summary>
    /// Card-count handlers are removed here, from the player that fixedWhoseStat names after
    /// FinishInit set it.
    /// </summary>
    void OnDestroy() {
        if (Game.Instance != null && (statType == STATS.DECK || statType == STATS.GRAVEYARD || statType == STATS.HAND)) {
            Player player = Game.Instance.PlayerWithID(fixedWhoseStat);
            if (player != null) {
                player.CardCountChanged -= HandleCardCountChanged;
            }
        }
    }

    void FinishInit() {
	    // LOCAL and REMOTE overwrite fixedWhoseStat; FIXED keeps the Inspector value.
	    if (playerType == SelectionType.LOCAL) {
            fixedWhoseStat = Game.Instance.LocalPlayerID;

            SFX soundToPlay = SFX.None;
            if (statType == STATS.RESOURCES) {
                soundToPlay = SFX.GainResources;
            }
            else if (statType == STATS.DOMINATION) {
                soundToPlay = SFX.GainDominance;
            }

            if (soundToPlay != SFX.None) {
                // The sound plays only when NumberDisplay reports a positive value; the lambda
                // captures soundToPlay.
                number.SetChangeNotifyDelegate((int x) => { if (x > 0) { AudioManager.Instance.PlaySfx(soundToPlay); } });
            }
        }
	    else if (playerType == SelectionType.REMOTE) {
            fixedWhoseStat = Game.Instance.OpposingPlayer.PlayerID;
        }
    
        PlayerStats myStats = Game.Instance.PlayerWithID(fixedWhoseStat).GetPlayerStats() as PlayerStats;
    
        switch (statType) {
        case STATS.DOMINATION:
            // A null domination or resources reads as 0.
            ChangeCount(myStats.domination == null? 0 : myStats.domination.Value);
            break;
        case STATS.RESOURCES:
            ChangeCount(myStats.resources == null? 0 : myStats.resources.Value);
            break;
        case STATS.DECK:
            ChangeCount(Game.Instance.PlayerWithID(fixedWhoseStat).DeckSize);
            Game.Instance.PlayerWithID(fixedWhoseStat).CardCountChanged += HandleCardCountChanged;
            break;
        case STATS.GRAVEYARD:
            ChangeCount(Game.Instance.PlayerWithID(fixedWhoseStat).GraveyardSize);
            Game.Instance.PlayerWithID(fixedWhoseStat).CardCountChanged += HandleCardCountChanged;
            break;
        case STATS.HAND:
            // Hand size is shown at once and later changes go through NumberDisplay.ChangeTo,
            // without the one-step count and flash the other stats use.
            number.SetNumber(Game.Instance.PlayerWithID(fixedWhoseStat).HandSize);
            Game.Instance.PlayerWithID(fixedWhoseStat).CardCountChanged += HandleCardCountChanged;
            break;
        }
    }

    void HandleCardCountChanged() {
        Player player = Game.Instance.PlayerWithID(fixedWhoseStat);
        switch (statType) {
        case STATS.DECK:
            ChangeCount(player.DeckSize);
            break;
        case STATS.GRAVEYARD:
            ChangeCount(player.GraveyardSize);
            break;
        case STATS.HAND:
            number.ChangeTo(player.HandSize);
            break;
        }
    }

    void HandlePlayerEffectCommon(Player player, PlayerEffect pe) {
        int count = 0;
        if (statType == STATS.RESOURCES){
            PlayerStats myStats = player.GetPlayerStats() as PlayerStats;
            count = myStats.resources == null? 0 : myStats.resources.Value;
            ChangeCount(count);
        }
        else if (statType == STATS.DOMINATION){
            PlayerStats myStats = player.GetPlayerStats() as PlayerStats;
            count = myStats.domination == null? 0 : myStats.domination.Value;
            ChangeCount(count);
        }
    }

    void HandlePlayerEffectFromCreature(Player player, PlayerEffect pe, Creature critter) {
        // Effect events fire for both players; only the watched one updates this counter.
        if (player.PlayerID != fixedWhoseStat){
            return;
        }
        HandlePlayerEffectCommon(player, pe);
    }

    void HandlePlayerEffectFromNode(Player player, PlayerEffect pe, Node node) {
        if (player.PlayerID != fixedWhoseStat){
            return;
        }
        HandlePlayerEffectCommon(player, pe);
    }

    void HandlePlayerEffectFromSpell(Player player, PlayerEffect pe, Spell spell) {
        // Spell effects reuse the node path; the node and effect arguments are not read there.
        HandlePlayerEffectFromNode(player, pe, null);
    }

    void HandlePlayerReceivedEffectEvent(Player player) {
        HandlePlayerEffectFromNode(player, null, null);
    }

    /// <summary>
    /// Only the target moves while a count is running; the running coroutine picks up the new
    /// value. If the display is at 4 heading for 7 and 2 arrives, it turns and steps 3, 2.
    /// </summary>
    private void ChangeCount(int amount) {
        // A first call with 0 returns here, since changeTo and currentCount both start at 0.
        if(changeTo == amount) {
            return;
        }
        changeTo = amount;
        if (changing) {
            return;
        }
        StartCoroutine(StartCountChange());
    }

    private IEnumerator StartCountChange() {
    
        // Counting waits until no fight is running, checking every 0.1 seconds.
        while(MainGameUIController.Instance.OngoingFight) {
            yield return new WaitForSeconds(0.1f);
        }
    
        changing = true;
        PackedSprite flash = transform.FindChild("CountChangeFlash").GetComponentInChildren<PackedSprite>();
    
        flash.PlayAnim("flash");
        flash.Hide(false);
    
        while(changing) {
            if(changeTo == currentCount) {
                changing = false;
                break;
            }
    
            // 1 or -1 per count
            currentCount += Mathf.Clamp(changeTo - currentCount, -1, 1);
            number.SetNumber(currentCount);
    
            if(!flash.IsAnimating()) {
                flash.PlayAnim("flash");
            }
            yield return new WaitForSeconds(0.1f);
        }
    
        // Lets the running flash finish before hiding it, unless continuous flashing has taken
        // over.
        while(flash.IsAnimating()) {
            if(continuousFlashing) {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    
        if(!continuousFlashing) {
            flash.Hide(true);
        } else {
            flash.PlayAnim("flash");
            flash.Hide(false);
        }
    }

    // this function currently just checks its type, but it could have more
    // elaborate logic as to what the current choice on the given stat is, as opposed to the
    // whole widget.
    public void StartContinuousFlashingHandler(IfStatCounter.STATS stat) {
        // Unity's == reports a destroyed component as null; the static tutorial events can still
        // reach a destroyed counter.
        if (this == null) {
            return;
        }
        if (statType == stat) {
            StartCoroutine(DelayedStartContinuousFlashing());
        }
    }

    // this function currently just checks its type, but it could have more
    // elaborate logic as to what the current choice on the given stat is, as opposed to the
    // whole widget.
    public void StopContinuousFlashingHandler(IfStatCounter.STATS stat) {
        if (this == null) {
            return;
        }
        if (statType == stat) {
            PackedSprite flash = transform.FindChild("CountChangeFlash").GetComponentInChildren<PackedSprite>();
            flash.StopAnim();
            flash.Hide(true);
            continuousFlashing = false;
        }
    }

    /// <summary>
    /// Waits for any count flash to end, then 0.5 seconds, then repeats the flash until
    /// StopContinuousFlashingHandler clears the flag.
    /// </summary>
    IEnumerator DelayedStartContinuousFlashing() {
        PackedSprite flash = transform.FindChild("CountChangeFlash").GetComponentInChildren<PackedSprite>();
        continuousFlashing = true;
        while (flash.IsAnimating()) {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);
        while (continuousFlashing) {
            flash.PlayAnim("flash");
            flash.Hide(false);
            while (flash.IsAnimating()) {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
