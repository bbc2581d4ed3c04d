/*
 * Draws a card's stat overlay: strength number, resource cost frame, hero faction icons and an arc
 * of loyalty icons. Start finds the child sprites and runs Init, which removes the sprites the
 * card type does not use and fills in the rest; after that FixedUpdate keeps loyalty and strength
 * current during the main game. Loyalty icons are built lazily from card.LoyaltyCost and tracked
 * by loyaltyIndicators and indicatorsExist. Assigning Card a second time clears them and refreshes
 * everything for the new card.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;

public class CardStatIndicatorCommon : MonoBehaviour
{
    private Card card;
    protected int loyaltyCost;
    public float loyaltySeparationAngle = 20f;

    protected PackedSprite strengthSprite;
    protected SpriteText strengthText;

    public Vector3 loyaltyStartPosition;
    public Transform loyaltyHolder;
    public GameObject loyaltyPrefab;

    protected List<PackedSprite> loyaltyIndicators = new List<PackedSprite>();

    protected string txtStrength = string.Empty;

    protected PackedSprite resourceSprite;
    protected PackedSprite factionSprite;

    /// <summary>
    /// True once CreateLoyaltyIndicators has run, which stops a second set of icons being built;
    /// DestroyLoyaltyIcons clears it.
    /// </summary>
    protected bool indicatorsExist = false;

    protected Vector3 factionHeroIconOffset = new Vector3(-0.8f,-1.5f,0);

    public GarbeRio.GameEngine.Card Card
    {
        get
        {
            return card;
        }
        set
        {
            // The first assignment only builds the loyalty icons. Later assignments drop the old
            // icons and refresh. Refresh rebuilds the icons because DestroyLoyaltyIcons cleared
            // indicatorsExist.
            if (card == null)
            {
                card = value;
                CreateLoyaltyIndicators();
            }
            else
            {
                card = value;
                DestroyLoyaltyIcons();
                Refresh();
                UpdateEliteStatus();
            }
        }
    }

    void Start()
    {
        if (card == null)
        {
			// A card set through the Card property before Start is kept; otherwise the card comes
			// from the IfCard on the parent object.
			card = transform.parent.gameObject.GetComponent<IfCard>().Card;
        }

        strengthSprite = transform.FindChild ("Strength").gameObject.GetComponent<PackedSprite>();
        strengthText = strengthSprite.transform.FindChild ("Number").gameObject.GetComponent<SpriteText>();
        resourceSprite = transform.FindChild("Resource").gameObject.GetComponent<PackedSprite>();
        factionSprite = transform.FindChild("Faction").gameObject.GetComponent<PackedSprite>();

        Init();
    }

    protected virtual void Init()
    {
        if (card is Creature)
        {
            Creature creature = card as Creature;

            int strength
                = (creature.GetActiveStats() as CreatureStats).strength ?? -1;
            txtStrength = strength.ToString();
        }

        if (card is Spell)
        {
            // Destroy only takes effect at the end of the frame, so the sprite is unparented first
            // to take it out of the hierarchy at once; the container rescan below then no longer
            // sees it.
            strengthSprite.gameObject.transform.parent = null;
            Destroy(strengthSprite.gameObject);
        }

        if (card is Hero)
        {
            resourceSprite.gameObject.transform.parent = null;
            Destroy(resourceSprite.gameObject);

            strengthSprite.gameObject.transform.parent = null;
            Destroy(strengthSprite.gameObject);

            if (card.Faction == GameConstants.Faction.PRIMAL ||
                card.Faction == GameConstants.Faction.DOMINION ||
                card.Faction == GameConstants.Faction.NETHER)
            {
                // Heroes of these three factions show two icons: the original and a copy parented
                // to it and moved by factionHeroIconOffset, each paused on its own frame.
                PackedSprite factionSpriteMirrored = (PackedSprite)Instantiate(factionSprite);

                if (card.Faction == GameConstants.Faction.PRIMAL)
                {
                    factionSprite.PlayAnim(0, 0);
                    factionSpriteMirrored.PlayAnim(0, 3);
                }
                else if (card.Faction == GameConstants.Faction.DOMINION)
                {
                    factionSprite.PlayAnim(0, 1);
                    factionSpriteMirrored.PlayAnim(0, 2);
                }
                else if(card.Faction == GameConstants.Faction.NETHER)
                {
                    factionSprite.PlayAnim(0, 4);
                    factionSpriteMirrored.PlayAnim(0, 5);
                }

                factionSprite.PauseAnim();
                factionSprite.Hide(false);

                factionSpriteMirrored.PauseAnim();
                factionSpriteMirrored.Hide(false);
                factionSpriteMirrored.transform.parent = factionSprite.gameObject.transform;

                if(transform.name == "CardStatIndicatorSmallMenu(Clone)")
                {

					// In the small menu variant the offset scales with the sprite size; a 2 by 3
					// sprite gives (-0.6, -3, 0).
					factionHeroIconOffset = new Vector3(-factionSprite.width*0.3f, -factionSprite.height*1f, 0f);
                }

                factionSpriteMirrored.transform.position = (factionSpriteMirrored.transform.parent.position + factionHeroIconOffset);
            }
            else
            {
                factionSprite.PlayAnim(0, GetFactionAnimationFrame(card.Faction));
                factionSprite.PauseAnim();
                factionSprite.Hide(false);
            }
        }
        else
        {
			UpdateLoyalty();
			
			factionSprite.gameObject.transform.parent = null;
            Destroy (factionSprite.gameObject);

			if (TutorialManager.GameStarted)
			{
				if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 || 
				    TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2)
				{
					foreach (PackedSprite mySprite in loyaltyIndicators)
					{
						mySprite.Hide(true);
					}
				}
			}
		
			int eliteModifier = (card.IsElite) ? 1 : 0;
			// The row selects elite or normal art and the frame is the cost minus one, so an elite
			// card costing 3 plays row 1, frame 2.
			resourceSprite.PlayAnim(eliteModifier, card.ResourceCost - 1);		
			resourceSprite.PauseAnim();

			if(TutorialManager.GameStarted && 
			   TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 && Game.Instance.TurnNumber < 5)
			{
				resourceSprite.Hide(true);
			}
        }

		// Looks two levels up for a list item container and rescans it, so it picks up the sprites
		// added and removed above.
		Transform parent = transform.parent;
		if (parent != null)
			parent = parent.parent;

		if (parent != null)
		{
			UIListItemContainer itemContainer = parent.GetComponent<UIListItemContainer>();
			if (itemContainer != null)
			{
				itemContainer.ScanChildren();
			}
		}

		UpdateStrength();
		FixedUpdate();
	}

    void FixedUpdate()
    {
        // Refreshes on every physics step in the main game, but not during a fight, not while the
        // UI controller's dontUpdate is set, and not for heroes.
        if (StateMachine.currentState == STATES.MainGame)
        {
            if (!MainGameUIController.Instance.OngoingFight && !MainGameUIController.Instance.dontUpdate && !(card is Hero))
            {
				Refresh();

            }
        }
    }

    public virtual void Refresh()
    {
        UpdateLoyalty();
        UpdateStrength();
    }

    protected void CreateLoyaltyIndicators()
    {
        if (!indicatorsExist)
        {
            Vector3 loyaltyStartPositionCumulative = loyaltyStartPosition;
            // Each icon's position is the previous one rotated by loyaltySeparationAngle about the
            // z axis around loyaltyHolder's origin. With a start of (1,0,0) and 20 degrees, the
            // second icon is near (0.94, 0.34, 0) and the third near (0.77, 0.64, 0).
            Matrix4x4 loyaltyMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(loyaltySeparationAngle, Vector3.forward), Vector3.one);
            for (int i = 0; i < card.LoyaltyCost; ++i)
            {
                GameObject loyaltyImage = Instantiate(loyaltyPrefab) as GameObject;
                loyaltyImage.transform.parent = loyaltyHolder;
                loyaltyImage.transform.localPosition = loyaltyStartPositionCumulative;
                PackedSprite imageSprite = loyaltyImage.GetComponent<PackedSprite>();

                // Add reference to list
                loyaltyIndicators.Add(imageSprite);

                loyaltyStartPositionCumulative = loyaltyMatrix.MultiplyVector(loyaltyStartPositionCumulative);
            }

		// Stops at the nearest UIListItemContainer and rescans it. It then assigns ClippingRect to
		// itself so the setter runs again, and repositions the scroll list.
		for (Transform curParent = transform.parent; curParent != null; curParent = curParent.parent) 
        {
		    UIListItemContainer item = curParent.GetComponent<UIListItemContainer> ();
		    if (item != null) 
            {
		        item.ScanChildren ();
		        item.ClippingRect = item.ClippingRect;
                UIScrollList scrollList = item.GetScrollList();
                if (scrollList != null)
                {
                    Debug.Log("RepositionItems");
                    scrollList.RepositionItems();
                    
                }
		        break;
		    }
		}
		}
		
		indicatorsExist = true;
	}

    public void UpdateEliteStatus()
    {
		int eliteModifier = (card.IsElite) ? 1 : 0;
		resourceSprite.PlayAnim(eliteModifier, card.ResourceCost - 1);		
		resourceSprite.PauseAnim();
	}

    protected virtual void UpdateLoyaltyIndicators()
	{
		if (TutorialManager.GameStarted)
		{
			if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 || 
			    TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2)
			{
				return;
			}
		}
		
		if(!indicatorsExist)
		{
			CreateLoyaltyIndicators();
		}
		// The first loyaltyCost slots show the enabled art and the rest the disabled art. With
		// card.LoyaltyCost 3 and a computed cost of 1, slot 0 is enabled and slots 1 and 2 are
		// disabled. Indexing relies on the list having been built from the same card.LoyaltyCost.
		for(int i = 0; i < card.LoyaltyCost; i++)
		{
			if(loyaltyCost > i)
			{
				loyaltyIndicators[i].PlayAnim("enabled", GetFactionAnimationFrame(card.Faction));
				loyaltyIndicators[i].PauseAnim();
			}
			else
			{
				loyaltyIndicators[i].PlayAnim("disabled", GetFactionAnimationFrame(card.Faction));
				loyaltyIndicators[i].PauseAnim();
			}
		}
	}

	protected virtual void UpdateLoyalty()
	{
		if(card == null)
		{
			return;
		}
		
		// The computed cost takes the current game and the card's owner, so it can differ from
		// card.LoyaltyCost; it is recomputed on every refresh.
		loyaltyCost = Customization.CalculateLoyaltyCost(Game.Instance, card, card.Owner);
		UpdateLoyaltyIndicators();
    }
    
    protected virtual void UpdateStrength()
    {
        if (card == null || !(card is Creature))
        {
            return;
        }
        
        Creature creature = card as Creature;

        int strength
            = (creature.GetActiveStats() as CreatureStats).strength ?? -1;
        txtStrength = strength.ToString();

		if(strengthText != null)
		{
			strengthText.Text = txtStrength;
		}
    }

    protected virtual void DestroyLoyaltyIcons()
    {
		if (Card is Hero || loyaltyHolder == null)
		{
			return;
		}

        // Destroys every child of loyaltyHolder, not only the tracked icons, then resets the state
        // so the next loyalty update rebuilds them.
        foreach (Transform child in loyaltyHolder)
        {
            Destroy(child.gameObject);
        }
        loyaltyIndicators.Clear();

        indicatorsExist = false;
    }
    
    protected int GetFactionAnimationFrame(GarbeRio.GameEngine.GameConstants.Faction faction)
	{
		// The enum value drops by one, and results above 5 drop by two more: value 3 gives frame
		// 2, value 8 gives frame 5.
		int factionFrame = (int)faction - 1;
		if(factionFrame > 5)
		{
			factionFrame -= 2;
		}
		
		return factionFrame;
	}
}
