/*
 * Reveals a list of booster cards one at a time, using two card objects that take turns in front.
 * InitializeCards stores the list, creates both cards, locks input and fills the cards with the
 * first two entries. After a one-second delay it slides the pack, the cards and the pile into
 * view. When HidingComplete is called with one of the cards, the other card is brought forward and
 * the dismissed one is refilled with the next entry, until the list runs out. Hide destroys the
 * cards, restores the buttons and input, and fires the dismissal callback once.
 */
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.GameEngine;

public class ShopBoosterView : MonoBehaviour
{
    #region Private variables
	/// <summary>
	/// Cards in reveal order, read by index through GetNextCard.
	/// </summary>
	private List<Card> cards;
	private IfZoomedCardBooster cardOne;
	private IfZoomedCardBooster cardTwo;
    private GameObject pileImage;
    private GameObject bottomBlocker;
    private GameObject boosterPack;

    /// <summary>
    /// The two positions differ only in z (-35 against -25), so both cards share one x/y spot and
    /// are layered by depth.
    /// </summary>
    private Vector3 visiblePos;
	private Vector3 hiddenPos;
	
	/// <summary>
	/// Called at most once: Hide invokes it and then clears it.
	/// </summary>
	private System.Action delDismissed;

    private UIButton       listButton;
	
	/// <summary>
	/// Index of the last card handed out; -1 means none yet, so the next GetNextCard returns
	/// cards[0].
	/// </summary>
	private int lastShownCard=-1;
    
    #endregion

    #region Public variables

    public bool showBackButton;

    #endregion

	void Awake()
	{
		visiblePos = new Vector3(0, -42.15f, -35f);
		hiddenPos = new Vector3(0, -42.15f, -25f);
		
		pileImage  = this.transform.FindChild( "BoosterPile" ).gameObject;
        bottomBlocker = this.transform.FindChild( "BottomBlocker" ).gameObject;
        boosterPack = this.transform.FindChild( "BoosterPack" ).gameObject;
		listButton = this.transform.FindChild("BoosterViewListButton").GetComponentInChildren<UIButton>();
        // The list button stays disabled until a booster is initialized.
        DisableListViewButton();
		
		cards = new List<Card>();
	}
	
	void Start ()
	{
		
	}
	
	public void InitializeCards( List<Card> boosterCards, System.Action dismissed )
	{
		// Reset so that a reused view starts again from cards[0].
		lastShownCard=-1;
		cards = boosterCards;
		delDismissed=dismissed;
		
		// Instantiate two cards
		cardOne = InstantiateCard( visiblePos );
		cardTwo = InstantiateCard( hiddenPos );
		
		// Mutually share the scripts
		cardOne.sbv = this;
		cardTwo.sbv = this;
		
        base.transform.FindChild( "BoosterPack" ).position = new Vector3( 0, -18.75f, -40 );
        // Input stays locked through the intro animation and is released by DelayedUnlockInput,
        // HidingComplete or Hide.
        UIManager.instance.LockInput();

        // Initialize both cards
        InitCard( ref cardOne, GetNextCard() );
        InitCard( ref cardTwo, GetNextCard() );
        EnableListViewButton();
        if (showBackButton)
        {
            Shop.Instance.ShowBackButton();
        }
        else
        {
            Shop.Instance.HideBackButton();
        }
        ShowItems( true );
		// Invoke looks the method up by name, so renaming DelayedShow breaks this call without a
		// compile error.
		Invoke( "DelayedShow", 1.0f );
	}
    private void DelayedShow()
    {
        iTween.MoveBy( boosterPack, iTween.Hash (
            "amount", new Vector3( 0.0f, -3.00f, 0f ),
            "time", 1.5f
            ));
        Show();
        (listButton as AutoSpriteControlBase).Hide(false);     
    }
	// Move the items to their correct positions visible.
	// "Shows" the card.
	public void Show()
	{
		// Only this tween carries a completion message, and at 1.7s it is the longest of the
		// three, so BoosterHidingComplete follows the end of every move.
		iTween.MoveBy(cardOne.gameObject, iTween.Hash (
			"amount", new Vector3( 0.0f, 40f, 0f ),
			"time", 1.7f,
			"oncomplete", "BoosterHidingComplete"
			));
		
		iTween.MoveBy(cardTwo.gameObject, iTween.Hash (
			"amount", new Vector3( 0.0f, 40f, 0f ),
			"time", 1.5f
			));
			
		iTween.MoveBy(pileImage, iTween.Hash (
			"amount", new Vector3( 0.0f, 40f, 0f ),
			"time", 1.5f
			));
	}
	
	/// <summary>
	/// disableListViewButton chooses the final state of the list button; fromButton set to false
	/// makes this method send Back to the state machine itself.
	/// </summary>
	public void Hide( bool disableListViewButton, bool fromButton )
	{
        pileImage.transform.position = new Vector3( -5, -42.15f, -10 );
        
		// Hide the card images
		ShowItems( false );
		
		// Destroy the items
		if( cardOne != null )
		{
			Destroy( cardOne.gameObject );
		}
		if( cardOne != null )
		{
			Destroy( cardTwo.gameObject );
		}
		
		if( disableListViewButton )
		{
			DisableListViewButton();
		}
		else
		{
			EnableListViewButton();
		}
		
		if( !fromButton )
		{
			StateMachine.Trigger(SM_EVENTS.Back);
		}
		
		if(delDismissed!=null)
		{
			delDismissed();
			// Cleared so that a second Hide does not fire the callback again.
			delDismissed=null;
		}
        Shop.Instance.ShowBackButton();
        // Loops until blockInput clears, which releases every lock still held rather than just
        // one.
        while( UIManager.instance.blockInput )
        {
            UIManager.instance.UnlockInput( false );
        }
	}
	
	/// <summary>
	/// Worked example with 5 cards: after init lastShownCard is 1. Each dismissal swaps which card
	/// is in front and refills the dismissed one, so lastShownCard goes to 2, 3 and 4. On the
	/// fourth dismissal 4 is not below Count-1, so the card still holding cards[4] is marked
	/// LastCard and shown.
	/// </summary>
	public void HidingComplete( IfZoomedCardBooster zoomedCardBooster )
	{
		if( ThereAreCardsToBeShown )
		{
			RepositionItems( zoomedCardBooster );	
			// Passing false keeps the refilled card hidden behind the one just brought forward.
			InitCard( ref zoomedCardBooster, GetNextCard(), false );
		}
		else
		{
			ShowItems( false );
			// Reposition the cards that are visible
			if( zoomedCardBooster == cardOne )
			{
				cardTwo.LastCard=true;
				cardTwo.Hidden=false;
			}
			else if( zoomedCardBooster == cardTwo )
			{
				cardOne.LastCard = true;
				cardOne.Hidden=false;
			}
			else
			{
				Debug.LogError( "Unknown item!" );
			}

            Shop.Instance.ShowBackButton();
		}

        while( UIManager.instance.blockInput )
        {
            UIManager.instance.UnlockInput( false );
        }
	}
	
	/// <summary>
	/// Sets the starting layout: cardOne is in front and cardTwo is hidden. The blocker and the
	/// pack are turned off while the pile stays on and moves to its resting spot.
	/// </summary>
	public void BoosterHidingComplete()
	{
		cardOne.Hidden=false;
		cardTwo.Hidden=true;
		
		ShowItems( false, false, true );
		iTween.MoveTo( pileImage, new Vector3(-11.3f, -2.15f, -10f), 0.5f );
        // The delay matches the 0.5s pile tween, so input returns once the pile has settled.
        Invoke( "DelayedUnlockInput", 0.5f );
	}

    private void DelayedUnlockInput()
    {
        while( UIManager.instance.blockInput )
        {
            UIManager.instance.UnlockInput( false );
        }
    }
		
	/// <summary>
	/// Each call nudges the pile 0.12 units to the right.
	/// </summary>
	public void MovePileImage()
	{
		Vector3 a = pileImage.transform.position;
		a.x+=0.12f;
		pileImage.transform.position=a;
	}
	
	/// <summary>
	/// This overload leaves Hidden unchanged. Only the card is set and faded in.
	/// </summary>
	private void InitCard( ref IfZoomedCardBooster cardBase, Card card )
	{
		cardBase.Card = card;
		cardBase.FadeIn( 0.05f );
	}
	
	private void InitCard( ref IfZoomedCardBooster cardBase, Card card, bool visible )
	{
		cardBase.Card = card;
		// visible true gives Hidden false, and false gives true.
		cardBase.Hidden = visible?false:true;
		cardBase.FadeIn(0.05f);
	}
	
	private IfZoomedCardBooster InstantiateCard( Vector3 localPosition )
	{
		// Loads the prefab from Resources on each call. Parenting before setting localPosition
		// makes the position relative to this view.
		GameObject prefab = (GameObject)Resources.Load( "CardStuff/ZoomedCardBoosterPrefab" );
		GameObject go = (GameObject)GameObject.Instantiate( prefab );
		go.transform.parent = this.transform;
		go.transform.localPosition = localPosition;
		IfZoomedCardBooster _card = go.GetComponent<IfZoomedCardBooster>();
		
		return _card;
	}
	
	private Card GetNextCard()
	{
		// Advances before reading, so the index ends on the card just returned.
		lastShownCard++;
		return cards[lastShownCard];
	}
	
	private bool ThereAreCardsToBeShown
	{
		get
		{
			// True while an unread card remains. With Count 5, index 3 gives true and index 4
			// gives false.
			if( lastShownCard < cards.Count-1 )
			{
				return true;
			}
			
			return false;
		}
	}
	
	private void RepositionItems( IfZoomedCardBooster zoomedCardBooster )
	{
		// Reposition the cards that are visible
		if( zoomedCardBooster == cardOne )
		{
			cardOne.Hidden = true;
			cardTwo.Hidden = false;
		}
		else if( zoomedCardBooster == cardTwo )
		{
			cardOne.Hidden = false;
			cardTwo.Hidden = true;
		}
		else
		{
			Debug.LogError( "Unknown item!" );
		}
	}

    private void ShowItems( bool show )
    {
        // Applies one flag to the blocker, the pack and the pile alike.
        ShowItems( show, show, show );
    }

    private void ShowItems( bool _bottomBlocker, bool _boosterPack, bool _pileImage )
    {
        bottomBlocker.SetActiveRecursively( _bottomBlocker );
        boosterPack.SetActiveRecursively( _boosterPack );
        pileImage.SetActiveRecursively( _pileImage );
    }
    private void EnableListViewButton()
    {
        // While the shop tutorial runs, the list button is kept disabled and the back button
        // appears after 1.5s instead.
        if( TutorialManager.shopTutorialStarted )
        {
            DisableListViewButton();
            Invoke( "DelayedShowBackButton", 1.5f );
        }
        else
        {
            (listButton as AutoSpriteControlBase).Hide(false);
            // Sets both the recursive and the self active flag, so the button object and its
            // children end up on.
            listButton.gameObject.SetActiveRecursively( true );
            listButton.gameObject.active = true;
        }
    }

    private void DisableListViewButton()
    {
        (listButton as AutoSpriteControlBase).Hide(true);
        listButton.gameObject.SetActiveRecursively( false );
        listButton.gameObject.active = false;
    }

    private void DelayedShowBackButton()
    {
        Shop.Instance.ShowBackButton();
    }
}
