/*
 * Handles a main-game card's taps and drag-and-drop, and shows or hides tutorial highlight
 * particles on it. Start schedules Init, which wires the card's UIButton to EZInputDelegate for
 * taps and EZDragDropDelegate for drags. A single tap selects the card through
 * MainGameUIController, and a quick second tap opens the zoomed view. Dropping a card may cast a
 * spell that needs no target through HandleSpellDropping. During a tutorial, the card subscribes
 * to TutorialUIController's static show and hide events, and the handlers add or remove
 * TutorialParticles prefab clones by looking up child objects by name.
 */
using UnityEngine;
using GarbeRio;
using GarbeRio.GameEngine;
using Messages;
using System;

/// <summary>
/// Builds on IfCard, which supplies Card, fadeTime and transparencyLevel. The particle handlers
/// look for stat indicator children named CardStatIndicatorHand(Clone) or
/// CardStatIndicatorTable(Clone).
/// </summary>
public class IfMainGameCard : IfCard
{    
    /// STATIC PROPERTIES
    public static event Action DragStopped = delegate { };
    
    /// FIELDS AND PROPERTIES
    private float prevTapTime;
    protected CardStatIndicatorCommon statIndicator;
    /// <summary>
    /// Stays null until Init runs, so the card takes no taps or drags before then.
    /// </summary>
    protected UIButton button;
    private bool isDiscarded;
    public bool IsDiscarded
    {
        get { return isDiscarded; }
        set { isDiscarded = value; }
    }

    /// <summary>
    /// Set only when Start subscribed to the tutorial events. It lets OnDisable or OnDestroy
    /// unsubscribe once and then clear the flag, so a later disable or destroy does nothing.
    /// </summary>
    private bool isTutorial;

    /// INIT
	public virtual void Start () 
    {
        // Init is called by name about 0.01 seconds after Start, so renaming Init silently breaks
        // the button wiring.
        Invoke("Init", 0.01f);

        // The subscription is decided once, when Start runs. Unity calls Start only once per
        // component, so a card that is disabled and enabled again is not subscribed again.
        if (TutorialManager.GameStarted)
        {
            TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
            TutorialUIController.HideTutorialParticlesEvent += HideTutorialParticlesHandler;
            isTutorial = true;
        }
    }

    protected virtual void Init()
    {
        // Needs a UIButton on the same GameObject; otherwise the delegate registration on the next
        // line fails.
        button = gameObject.GetComponent<UIButton>();
        button.AddDragDropDelegate(EZDragDropDelegate);
        button.AddInputDelegate(EZInputDelegate);
        button.UseDefaultCancelDragAnim = false;
    }

    void OnDisable() 
    {
        // Clearing isTutorial here means OnDestroy will not try to remove the handlers a second
        // time after a disable.
        if (isTutorial)
        {
            TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
            TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;
            isTutorial = false;
        }
    }

    /// <summary>
    /// Does the same cleanup as OnDisable, guarded by the same flag, so whichever of the two runs
    /// first does the unsubscribe.
    /// </summary>
    void OnDestroy()
    {
        if (isTutorial)
        {
            TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
            TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;
            isTutorial = false;
        }        
    }

    public CardStatIndicatorCommon StatIndicator
    {
        get { return statIndicator; }
        set { statIndicator = value; }
    }

    /// <summary>
    /// Runs on a single tap, and on any tap not counted as a double tap. The zoomed view opens only
    /// when this card is already the selected one and the ability card is either absent or a Spell.
    /// In every other case the tap selects this card.
    /// </summary>
    void Clicked()
    {        
        // if already selected, then bring up zoomed view, unless a non-spell ability card is selected
        if (MainGameUIController.Instance.SelectedCard() == Card
            && (MainGameUIController.Instance.AbilityCard == null || MainGameUIController.Instance.AbilityCard is GarbeRio.GameEngine.Spell))
        {
            // The zoom path leaves the current selection unchanged.
            MainGameUIController.Instance.ShowZoomedViewOfNonBatched(Card);
        }

        // otherwise select this card
        else
        {
            MainGameUIController.Instance.SelectCard(gameObject.GetComponent<IfMainGameCard>());
        }
    }

    /// DRAG-DROP
    void EZInputDelegate(ref POINTER_INFO ptr)
    {
        // check for double-tap
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {                   
            // The time since the previous tap decides double versus single. Example: taps at 10.00
            // s and 10.20 s differ by 0.20, which is under 0.3, so the second tap zooms. Taps at
            // 10.00 s and 10.40 s both call Clicked. prevTapTime starts at 0, so a first tap
            // within the first 0.3 s of game time also counts as a double tap.
            if (Time.time - prevTapTime < 0.3f)
            {
                MainGameUIController.Instance.ShowZoomedViewOfNonBatched(Card);                
            }
            else
            {
                Clicked();
            }

            // Updated after every tap, zoom or not, so a third quick tap is measured from the
            // second one and zooms again.
            prevTapTime = Time.time;
        }
    }

	/// <summary>
	/// Drag start selects the card and blocks further selection. Drag stop and drop both raise the
	/// static DragStopped event. Drop and cancel turn selection back on, and drop also tries to
	/// cast a spell. Stop restores the card's opacity.
	/// </summary>
	public virtual void EZDragDropDelegate (EZDragDropParams parms) 
    {
        // On Drag Started
        if (parms.evt == EZDragDropEvent.START)
        {
            // Fades the card to the inherited transparencyLevel over fadeTime. The STOP branch
            // fades it back in.
            iTweenHelper.FadeOutGameObject(gameObject, fadeTime, 0f, transparencyLevel);
            MainGameUIController.Instance.SelectCard(this);
            // The card is selected before selection is blocked, so the drag source stays selected
            // for the rest of the drag.
            MainGameUIController.Instance.AllowCardSelection = false;
        }
        
        // On Drag Stopped
        else if (parms.evt == EZDragDropEvent.STOP)
        {
            iTweenHelper.FadeInGameObject(gameObject, fadeTime, 0f);
            // DragStopped is set up with an empty delegate, so raising it needs no null check even
            // when nothing else has subscribed.
            DragStopped();
        }

        else if (parms.evt == EZDragDropEvent.DROP)
        {
            // Selection is turned back on before the spell attempt, so the DeselectAll inside
            // HandleSpellDropping runs with selection already allowed.
            MainGameUIController.Instance.AllowCardSelection = true;
            DragStopped();
            HandleSpellDropping(parms);
        }        

        else if (parms.evt == EZDragDropEvent.CANCEL)
        {
            // A cancel restores selection but neither raises DragStopped nor fades the card in.
            // Only the STOP branch does those.
            MainGameUIController.Instance.AllowCardSelection = true;
        }
	}

    /// <summary>
    /// Casts the dragged card's ability only when every check passes. The card must be a Spell that
    /// the local player can play from hand, and it must need neither a target nor a sacrifice. The
    /// drop must also land on a mini card, the background or a node. On any failure it returns
    /// without touching DropHandled.
    /// </summary>
    public void HandleSpellDropping(EZDragDropParams parms)
    {
        IfCard sourceCard = parms.dragObj.gameObject.GetComponent<IfCard>();
        // Returns early when the dragged object carries no IfCard, or when the pointer reports no
        // target object.
        if (sourceCard == null || parms.ptr.targetObj == null)
        {
            return;
        }

        Card c = sourceCard.Card;

        // The ray starts from this card's own position, moved 0.1 units along world z, and not
        // from the pointer's ray origin. Only the pointer ray's direction is reused.
        Vector3 origin = transform.position + new Vector3(0, 0, 0.1f); 

        RaycastHit hit;
        // Whatever the ray hits first decides the drop target, and a miss ends the attempt.
        bool didHit = Physics.Raycast(origin, parms.ptr.ray.direction, out hit);

        if (!didHit)
        {
            return;
        }

        // All three component lookups run on the hit transform. Any one of them being present
        // counts as a valid place to drop a spell.
        IfMiniCard mini = hit.transform.GetComponent<IfMiniCard>();
        MainGameBackgroundClick bkg = hit.transform.GetComponent<MainGameBackgroundClick>();
        IfNode node = hit.transform.GetComponent<IfNode>();

        // The hit is worked out before these card checks, but it is only acted on when the card
        // really is a playable spell that needs no target and no sacrifice.
        if (c != null
            && c is Spell
            && Customization.CanHandCardBePlayed(Game.Instance, c, Game.Instance.LocalPlayerID)
            && !c.Ability.RequiresTargeting()
            && !c.Ability.requiresSacrifice)
        {
            if (mini != null || bkg != null || node != null)
            {
                bool didUseSpell = false;
                // UseAbility decides whether the cast happens. Only a true result marks the drop
                // as handled and clears the selection.
                didUseSpell = MainGameUIController.Instance.UseAbility(c);
                if (didUseSpell)
                {
                    // Marking the drop as handled and deselecting everything is the only visible
                    // result of a successful spell drop here.
                    parms.dragObj.DropHandled = true;
                    MainGameUIController.Instance.DeselectAll();
                    return;
                }
            }
        }
    }

    /// TUTORIAL PARTICLES
    public virtual void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
    {
        // Unity's overloaded equality reports a destroyed component as null. This guard skips
        // events that arrive for a card whose object has already been destroyed.
        if (this == null)
        {
            return;
        }

        // Each particle kind is matched by its own if block, so a call with one kind runs only the
        // matching branch. Kinds with no branch do nothing.
        if (particle == TutorialParticles.PARTICLE.CARD_POWER)
        {
            if (transform == null || gameObject == null)
            {
                return;
            }

            GameObject cardStatIndicator = null;
            // A hand indicator is looked for before a table indicator, so a card with both is
            // highlighted on its hand indicator.
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            }

            // Allows only one TutorialParticles clone directly under the indicator. Repeated show
            // events therefore do not stack highlights on the power, resource and attack stats.
            if (cardStatIndicator.transform.FindChild("TutorialParticles(Clone)") != null)
            {
                // there is already a particle showing
                return;
            }

            // get power GO
            GameObject powerGO = cardStatIndicator.transform.FindChild("Strength").gameObject;

            // Loads the TutorialParticles prefab from Resources by path and clones it.
            // SetupParticles then configures the clone's particle system for the requested kind.
            GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
            TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.CARD_POWER);
            // Parenting comes before setting localPosition, so the position is relative to the
            // indicator.
            go.transform.parent = cardStatIndicator.transform;

            // Strength is a direct child of the indicator, so copying its local position and
            // adding 0.1 in z places the particles at the same spot, just offset in depth.
            Vector3 pos = powerGO.transform.localPosition;
            pos.z += 0.1f;
            go.transform.localPosition = pos;
        }

        if (particle == TutorialParticles.PARTICLE.CARD_RESOURCE)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            }

            if (cardStatIndicator.transform.FindChild("TutorialParticles(Clone)") != null)
            {
                // there is already a particle showing
                return;
            }

            // get resource GO
            GameObject resourceGO = cardStatIndicator.transform.FindChild("Resource").gameObject;

            GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
            TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), particle);
            go.transform.parent = cardStatIndicator.transform;

            Vector3 pos = resourceGO.transform.localPosition;
            pos.z += 0.1f;
            go.transform.localPosition = pos;
        }

        // Highlights the whole hand card instead of one stat. The clone is parented to the card
        // itself at local (0, 0, 0.1), and only when a hand stat indicator is present.
        if (particle == TutorialParticles.PARTICLE.HANDCARD)
        {
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                // The duplicate check here looks at the card's own children, because that is where
                // this branch puts its clone.
                if (transform.FindChild("TutorialParticles(Clone)") != null)
                {
                    // there is already a particle showing
                    return;
                }

                GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));     
                TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), particle);
                go.transform.parent = this.transform;
                go.transform.localPosition = new Vector3(0f, 0f, 0.1f);
            }
        }

        // Works only on hand indicators. It places the clone at the Resource element like
        // CARD_RESOURCE, and has its own branch in the hide handler.
        if (particle == TutorialParticles.PARTICLE.HANDCARD_RESOURCE_HAX)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else
            {
                return;
            }

            if (cardStatIndicator.transform.FindChild("TutorialParticles(Clone)") != null)
            {
                // there is already a particle showing
                return;
            }

            // get resource GO
            GameObject resourceGO = cardStatIndicator.transform.FindChild("Resource").gameObject;

            GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
            // Sets up the particles with the CARD_RESOURCE style instead of the incoming kind, so
            // the effect looks the same as a resource highlight.
            TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.CARD_RESOURCE);
            go.transform.parent = cardStatIndicator.transform;

            Vector3 pos = resourceGO.transform.localPosition;
            pos.z += 0.1f;
            go.transform.localPosition = pos;            
        }

        if (particle == TutorialParticles.PARTICLE.CARD_LOYALTY)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            } 

            if (cardStatIndicator.transform.FindChild("TutorialParticles(Clone)") != null)
            {
                // there is already a particle showing
                return;
            }

            // Loyalty highlights go on each loyalty item under LoyaltyHolder, not directly under
            // the indicator. The indicator-level duplicate check above does not see them.
            HighlightLoyaltyItemsInStatIndicator(cardStatIndicator, particle);
        }        

        if (particle == TutorialParticles.PARTICLE.CARD_GREY_LOYALTY)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else
            {
                return;
            }

            if (cardStatIndicator.transform.FindChild("TutorialParticles(Clone)") != null)
            {
                // there is already a particle showing
                return;
            }

            // On hand cards, marks only the loyalty items whose PackedSprite animation index is
            // above 0. Items at index 0 get no particles.
            HighlightLoyaltyItemsInStatIndicator(cardStatIndicator, particle,
                delegate(GameObject go) { return go.GetComponent<PackedSprite>().CurAnimIndex > 0; });
        }

        if (particle == TutorialParticles.PARTICLE.HANDCARD_LOYALTY)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else
            {
                return;
            }

            if (cardStatIndicator.transform.FindChild("TutorialParticles(Clone)") != null)
            {
                // there is already a particle showing
                return;
            }

            HighlightLoyaltyItemsInStatIndicator(cardStatIndicator, particle);
        }

        // Attack and toughness highlights apply only to table indicators, because only those are
        // searched.
        if (particle == TutorialParticles.PARTICLE.CARD_FASTATK)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            } 

            // get fast attack GO
            GameObject indicatorGO = cardStatIndicator.transform.FindChild("FastAttack").gameObject;
            // Skips the highlight when the fast-attack sprite is hidden, so a card without that
            // stat shows no particles for it.
            if (indicatorGO.transform.GetComponentInChildren<PackedSprite>().IsHidden()) 
            {
                return;
            }

            GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
            TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), particle);
            go.transform.parent = cardStatIndicator.transform;

            Vector3 pos = indicatorGO.transform.localPosition;
            pos.z += 0.1f;
            go.transform.localPosition = pos;            
        }

        if (particle == TutorialParticles.PARTICLE.CARD_SLOWATK)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            } 

            // get slow attack GO
            GameObject slowGO = cardStatIndicator.transform.FindChild("SlowAttack").gameObject;
            if (slowGO.transform.GetComponentInChildren<PackedSprite>().IsHidden()) 
            {
                return;
            }

            GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
            TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), particle);
            go.transform.parent = cardStatIndicator.transform;

            Vector3 pos = slowGO.transform.localPosition;
            pos.z += 0.1f;
            go.transform.localPosition = pos;            
        }

        if (particle == TutorialParticles.PARTICLE.CARD_TOUGHNESS)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            } 

            // get toughness GO
            GameObject toughnessGO = cardStatIndicator.transform.FindChild("Toughness").gameObject;
            if (toughnessGO.transform.GetComponentInChildren<PackedSprite>().IsHidden()) 
            {
                return;
            }

            GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
            TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), particle);
            go.transform.parent = cardStatIndicator.transform;

            Vector3 pos = toughnessGO.transform.localPosition;
            pos.z += 0.1f;
            go.transform.localPosition = pos;
        }
    }    

    /// <summary>
    /// Puts one particle clone on each direct child of LoyaltyHolder that passes the condition. A
    /// null condition passes every child. Example: three loyalty items with animation indices 0, 1
    /// and 2 get three clones without a filter, but two with the grey filter from the caller.
    /// </summary>
    private void HighlightLoyaltyItemsInStatIndicator(GameObject go, TutorialParticles.PARTICLE particle,
                                                        Func<GameObject, bool> condition = null)
    {
        // get the loyalty holder
        GameObject holder = go.transform.FindChild("LoyaltyHolder").gameObject;

        // iterate through each loyalty
        foreach (Transform loyalty in holder.transform)
        {
            if (condition == null || condition(loyalty.gameObject))
            {
                GameObject obj = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
                TutorialParticles.SetupParticles(obj.GetComponentInChildren<ParticleSystem>(), particle);
                obj.transform.parent = loyalty;
                // Each clone sits at the loyalty item's origin, 0.05 forward in z, which is half
                // the offset used for stat highlights.
                obj.transform.localPosition = new Vector3(0, 0, 0.05f);
            }
        }
        
    }

    /// <summary>
    /// Removes the clone under each loyalty item that has one, whatever condition chose those items
    /// when they were highlighted.
    /// </summary>
    private void HideLoyaltyParticles(Transform cardStatIndicator)
    {
        foreach (Transform loyalty in cardStatIndicator.FindChild("LoyaltyHolder"))
        {
            Transform loyaltyParticles = loyalty.FindChild("TutorialParticles(Clone)");
            if (loyaltyParticles != null)
            {
                // Stop halts emission right away. Unity's Destroy removes the object only at the
                // end of the frame, so a lookup in the same frame can still find it.
                loyaltyParticles.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(loyaltyParticles.gameObject);
            }
        }
    }

    /// <summary>
    /// Mirrors ShowTutorialParticlesHandler and looks up the same indicator for each kind. It stops
    /// and destroys the matching clone, and returns quietly when the expected child is missing.
    /// </summary>
    public virtual void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
    {
        if (this == null)
        {
            return;
        }

        // Removes whatever TutorialParticles clone sits directly under the indicator, whichever
        // show branch made it. The power, resource and resource-hax hides can therefore remove
        // each other's highlight.
        if (particle == TutorialParticles.PARTICLE.CARD_RESOURCE)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            }

            Transform tp = null;
            if (cardStatIndicator != null) 
            {
                tp = cardStatIndicator.transform.FindChild("TutorialParticles(Clone)");
            }
            
            // Only the clone's particle system is stopped before the whole clone object is
            // destroyed.
            if (tp != null && tp.gameObject != null)
            {
                tp.GetComponentInChildren<ParticleSystem>().Stop();

                Destroy(tp.gameObject);
            }
        }

        if (particle == TutorialParticles.PARTICLE.CARD_POWER)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            }

            Transform tp = null;
            if (cardStatIndicator != null) 
            {
                tp = cardStatIndicator.transform.FindChild("TutorialParticles(Clone)");
            }           

            if (tp != null && tp.gameObject != null)
            {
                tp.GetComponentInChildren<ParticleSystem>().Stop();

                Destroy(tp.gameObject);
            }
        }

        // Looks for the clone on the card itself, matching where the HANDCARD show branch parented
        // it. The hand-indicator check keeps table cards out.
        if (particle == TutorialParticles.PARTICLE.HANDCARD)
        {            
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                Transform tp = transform.FindChild("TutorialParticles(Clone)");
                if (tp == null)
                {
                    return;
                }                
                
                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);
            }
        }

        if (particle == TutorialParticles.PARTICLE.HANDCARD_RESOURCE_HAX)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else
            {
                return;
            }

            Transform tp = null;
            if (cardStatIndicator != null) 
            {
                tp = cardStatIndicator.transform.FindChild("TutorialParticles(Clone)");
            }
            
            if (tp != null && tp.gameObject != null)
            {
                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);
            }
        }

        if (particle == TutorialParticles.PARTICLE.CARD_LOYALTY)
        {
            GameObject cardStatIndicator = null;
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorHand(Clone)").gameObject;
            }
            else if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                cardStatIndicator = transform.FindChild("CardStatIndicatorTable(Clone)").gameObject;
            }
            else
            {
                return;
            }

            // With no indicator-level clone, the loyalty highlight is taken to be on the
            // individual items, and those are cleared instead. Otherwise the indicator-level clone
            // is removed.
            Transform tp = cardStatIndicator.transform.FindChild("TutorialParticles(Clone)");
            if (tp == null)
            {
                HideLoyaltyParticles(cardStatIndicator.transform);
                return;
            }

            tp.GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(tp.gameObject);

            // A second indicator lookup runs only when the card also has its own particle child.
            // Because Destroy is deferred, this lookup can return the clone that was just
            // destroyed above.
            if (transform.FindChild("TutorialParticles(Clone)") != null)
            {
                Transform tpLoyalty = cardStatIndicator.transform.FindChild("TutorialParticles(Clone)");
                if (tpLoyalty == null)
                {
                    return;
                }

                tpLoyalty.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tpLoyalty.gameObject);
            }
        }

        // Same removal pattern as CARD_LOYALTY, but only for hand indicators, matching where the
        // grey-loyalty highlight can be shown.
        if (particle == TutorialParticles.PARTICLE.CARD_GREY_LOYALTY)
        {            
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                Transform tp = transform.FindChild("CardStatIndicatorHand(Clone)").FindChild("TutorialParticles(Clone)");
                if (tp == null)
                {
                    HideLoyaltyParticles(transform.FindChild("CardStatIndicatorHand(Clone)"));
                    return;
                }                
                
                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);

                if (transform.FindChild("TutorialParticles(Clone)") != null)
                {
                    Transform tpLoyalty = transform.FindChild("CardStatIndicatorHand(Clone)").FindChild("TutorialParticles(Clone)");
                    if (tpLoyalty == null)
                    {
                        return;
                    }

                    tpLoyalty.GetComponentInChildren<ParticleSystem>().Stop();
                    Destroy(tpLoyalty.gameObject);
                }
            }
        }

        if (particle == TutorialParticles.PARTICLE.HANDCARD_LOYALTY)
        {
            if (transform.FindChild("CardStatIndicatorHand(Clone)") != null)
            {
                Transform tp = transform.FindChild("CardStatIndicatorHand(Clone)").FindChild("TutorialParticles(Clone)");
                if (tp == null)
                {
                    HideLoyaltyParticles(transform.FindChild("CardStatIndicatorHand(Clone)"));
                    return;
                }

                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);

                if (transform.FindChild("TutorialParticles(Clone)") != null)
                {
                    Transform tpLoyalty = transform.FindChild("CardStatIndicatorHand(Clone)").FindChild("TutorialParticles(Clone)");
                    if (tpLoyalty == null)
                    {
                        return;
                    }

                    tpLoyalty.GetComponentInChildren<ParticleSystem>().Stop();
                    Destroy(tpLoyalty.gameObject);
                }
            }
        }

        // The attack and toughness hides check only table indicators, matching the show side. Each
        // removes the first indicator-level clone it finds.
        if (particle == TutorialParticles.PARTICLE.CARD_FASTATK)
        {
            if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                Transform tp = transform.FindChild("CardStatIndicatorTable(Clone)").FindChild("TutorialParticles(Clone)");
                if (tp == null)
                {
                    return;
                }                
                
                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);
            }
        }

        if (particle == TutorialParticles.PARTICLE.CARD_SLOWATK)
        {
            if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                Transform tp = transform.FindChild("CardStatIndicatorTable(Clone)").FindChild("TutorialParticles(Clone)");
                if (tp == null)
                {
                    return;
                }                
                
                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);
            }
        }

        if (particle == TutorialParticles.PARTICLE.CARD_TOUGHNESS)
        {
            if (transform.FindChild("CardStatIndicatorTable(Clone)") != null)
            {
                Transform tp = transform.FindChild("CardStatIndicatorTable(Clone)").FindChild("TutorialParticles(Clone)");
                if (tp == null)
                {
                    return;
                }                
                
                tp.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy(tp.gameObject);
            }
        }
    }
}
