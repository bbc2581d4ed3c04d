/*
 * Shows the player's influence in the shop and keeps it current from the server. StartPolling
 * requests influence every pollWaitTime seconds, and the replies go through ReceivedInfluence. The
 * first reply sets the number directly; later replies animate to the new value, and a rise also
 * shows a popup and asks the shop to refresh its cards. Each value is passed to the ShopListItem
 * rows so they can colour their prices. The number's background is shifted left by the width of
 * the number whenever the number changes.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopInfluenceCounter : MonoBehaviour
{
    #region Private variables

    private NumberDisplay numberInfluence;

    /// <summary>
    /// Last received value. GetInfluence returns it, and each new reply is compared against it.
    /// </summary>
    private int influence;

    private static Action<int> ko;

	/// <summary>
	/// While true, replies replace the shown number with no animation and no popup.
	/// </summary>
	private bool firstFetch = true;
	
    #endregion

    #region Public variables

    public Shop shop;

    public float pollWaitTime;

    public GameObject scrollList;

    public Transform NumberBg;

    public Vector3 bgOrigPos;

    #endregion

    void Awake()
    {
        bgOrigPos = NumberBg.localPosition;
        numberInfluence = GetComponentInChildren<NumberDisplay>();
        numberInfluence.SetNumber( 0 );
		numberInfluence.SetAppendedText(" ~");
        // Plays the gain sound whenever the display reports a positive value.
        numberInfluence.SetChangeNotifyDelegate( (int x) => { if( x > 0 ) { AudioManager._PlaySfx( SFX.GainResources ); } } );
        // Looked up by name in the scene, replacing any value set in the inspector.
        scrollList = GameObject.Find( "ScrollList" );
    }
	
	public void StartPolling ()
	{
		StartCoroutine (PollServerForInfluence());
	}

    private void SetNumber( int number )
    {
        ResizeBackground( number );
        numberInfluence.SetNumber( number );
    }

    private void ChangeTo( int number )
    {
        ResizeBackground( number );
        numberInfluence.ChangeTo( number );
    }

    private void ResizeBackground( int number )
    {
        float newWidth = numberInfluence.WidthRequired( number );
        // If the number needs width 40, the background sits 40 units left of its original
        // position.
        NumberBg.localPosition = bgOrigPos + new Vector3( -newWidth, 0, 0 );
    }

    public void Show()
    {
        Visible( transform, true );
    }

    public void Hide()
    {
        Visible( transform, false );
    }

    /// <summary>
    /// Recursive over all children. Only renderers are toggled, so the objects stay active.
    /// </summary>
    private void Visible( Transform target, bool visible )
    {
        if( target.renderer != null )
        {
            target.renderer.enabled = visible;    
        }

        foreach( Transform tr in target )
        {
            Visible( tr, visible );
        }
    }

    public void ShowBackground()
    {
        StartCoroutine( BackgroundVisibility( true ) );
    }

    public void HideBackground()
    {
        StartCoroutine( BackgroundVisibility( false ) );
    }

    private IEnumerator BackgroundVisibility( bool show )
    {
        if( show )
        {
            ResizeBackground( influence );
            iTweenHelper.TweenToColor( NumberBg.gameObject, new Color( 1, 1, 1, 0 ), new Color( 1, 1, 1, 0.85f ), 0.2f, 0 );
            // The fade starts first and the object is activated 0.05s later.
            yield return new WaitForSeconds( 0.05f );
            NumberBg.gameObject.SetActiveRecursively( true );
        }
        else
        {
            yield return new WaitForSeconds( 0.1f );
            iTweenHelper.TweenToColor( NumberBg.gameObject, new Color( 1, 1, 1, 0.85f ), new Color( 1, 1, 1, 0 ), 0.3f, 0 );
            // Waits out the 0.3s fade, which starts 0.1s in, before deactivating the object so the
            // fade can finish.
            yield return new WaitForSeconds( 0.45f );
            NumberBg.gameObject.SetActiveRecursively( false );
        }
    }
	
	private IEnumerator PollServerForInfluence()
	{
		// Runs until the coroutine is stopped or its object is disabled or destroyed, as Unity
		// coroutines do.
		while (true)
		{
			MessageCreator._GetInfluence (new DelegateGetInfluence (ReceivedInfluence));
			yield return new WaitForSeconds (pollWaitTime);
		}
	}

    public void PollServerForInfluenceOnce()
    {
        MessageCreator._GetInfluence (new DelegateGetInfluence (ReceivedInfluence));
    }

    public void SetInitialInfluence( int influence )
    {
        SetNumber( influence );
    }
	
	public void ReceivedInfluence( string error, int influence )
	{
		// Replies that carry an error are dropped, and the shown value stays as it was.
		if( error == null )
		{
			ReceivedInfluence( influence, false );
		}
	}

    /// <summary>
    /// Updates the cache and the number without animation or popup, and leaves firstFetch as it is.
    /// </summary>
    public void UpdateInfluenceDontNotify( int influence )
    {
        this.influence = influence;
        SetNumber( influence );
    }
	
	private void ReceivedInfluence( int influence, bool refresh )
	{
        // Check for null references
	    if( this == null )
	    {
	        return;
	    }

        // Do actual stuff
		if (firstFetch)
		{
			SetNumber (influence);
			
			// A refresh during the first-fetch phase does not end that phase.
			if (!refresh)
			{
				firstFetch = false;
			}
		}
		else
		{
			// Only a rise shows the popup. For example, a cached 100 and a reply of 130 report a
			// gain of 30, while a drop only animates.
			if (influence > this.influence)
			{
				SimplePopup zpop = SimplePopup._PopupSmall();
                zpop.Initialize( new DelegatePopup( PopupDismissed ), string.Empty, Translations.GetString(1282).ToUpper() + "\n" + string.Format(Translations.GetString(1283), influence - this.influence), true, -49f, false, false, true, true );

				shop.UpdateCardsFromServer();
			}
			ChangeTo (influence);
		}

        this.influence = influence;

        // Check the shop. We need to update the price
        if( scrollList == null )
        {
            return;
        }

        // Only the direct children of the scroll list's first child are visited.
        foreach( Transform child in scrollList.transform.GetChild( 0 ) )
        {
            ShopListItem item = child.GetComponent<ShopListItem>();
            if( item != null )
            {
                item.UpdatePrices( influence );
            }
        }
	}

    private void PopupDismissed( bool unused )
    {
        // When the popup closes, the display animates to the cached value.
        numberInfluence.ChangeTo( influence );
    }
    
    public void RefreshInfluence()
    {
		// Replays the cached value. After the first fetch the value is unchanged, so no popup
		// appears and only the row prices are redrawn.
		ReceivedInfluence(influence, true);
    }

    public int GetInfluence()
    {
        return influence;
    }
}
