/*
 * Acts as one row of the shop list. SetInfo fills the title, subtitle, right-side text and image,
 * and stores the callback, data and card. When the right-side text has the form "30 ~", the number
 * is kept as price so UpdatePrices can redraw it in red when influence falls short. UpdateCounts
 * rebuilds the subtitle from the gold and diamond counts. Presses are forwarded to the callback
 * with code 0 for the primary press and 2 for the secondary press.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class ShopListItem : MonoBehaviour
{
    #region Public instance variables

    public GameObject btnDiamondCountPrefab;
    public GameObject btnGoldCountPrefab;
    public GameObject ring;

    /// <summary>
    /// Set by UpdateCounts to the last counts shown.
    /// </summary>
    public int GoldCount;
    public int DiamondCount;

    #endregion

    #region Private instance variables

    private SpriteText txtTitle;
    private SpriteText txtSubtitle;
    private SpriteText txtRightSide;
    private SpriteText txtDescriptionTitle;
    private SpriteText txtDescription;
    private PackedSprite spriteImage;
    private GameObject goImage;
    private UIButton btnDiamondCount;
    private UIButton btnGoldCount;

    private ShopClickCallback callback;
    private object data;

    private Card card;
    /// <summary>
    /// Null means the row has no price, and UpdatePrices then leaves the text alone.
    /// </summary>
    private int? price;

    #endregion

    #region Unity functions

    void Awake()
    {
        txtTitle = transform.FindChild("Title").GetComponent<SpriteText>();
        txtSubtitle = transform.FindChild("Subtitle").GetComponent<SpriteText>();
        txtRightSide = transform.FindChild("RightSide").GetComponent<SpriteText>();
        Transform descTitle = transform.FindChild( "DescriptionTitle" );
        // The description labels are optional and stay null when their children are absent.
        txtDescriptionTitle = descTitle != null ? descTitle.GetComponent<SpriteText>() : null;
        Transform desc = transform.FindChild( "Description" );
        txtDescription = desc != null ? desc.GetComponent<SpriteText>() : null;
        spriteImage = transform.FindChild("Image").GetComponent<PackedSprite>();
        TextureManager.Instance.LoadTextureForGameObject( spriteImage.gameObject );
    }

    #endregion

    #region Public functions

    public string Title
    {
        get { return txtTitle.Text; }
    }
	
	public void SetInfo( string title, string subtitle, string rightSide, SpriteRoot aImage, int diamondCount, int goldCount, ShopClickCallback aCallback, object aData, Card aCard )
	{
		txtTitle.Text = title;
		txtSubtitle.Text = subtitle;
		txtRightSide.Text = rightSide;
		callback = aCallback;
        data = aData;
        card = aCard;

        // Save if in the format "30 ~"
        if( rightSide.EndsWith( "~" ) && !rightSide.StartsWith( "+" ) )
        {
            price = int.Parse( rightSide.Substring( 0, rightSide.Length - 1 ) );
        }
	    
		if (aImage != null)
		{
			spriteImage.Copy( aImage );
			spriteImage.Hide(false);
		}
		else
		{
			spriteImage.Hide(true);
		}
        
        // An image object from an earlier SetInfo is destroyed so the row can be reused.
        if( goImage != null )
        {
            Destroy( goImage );
            goImage = null;
        }

        UpdateCounts( diamondCount, goldCount );
	}

    public void SetInfo( string title, string subtitle, string rightSide, string descriptionTitle, string description, SpriteRoot aImage, int diamondCount, int goldCount, ShopClickCallback aCallback, object aData, Card aCard )
    {
        SetInfo( title, subtitle, rightSide, aImage, diamondCount, goldCount, aCallback, aData, aCard );
        // This overload requires both description labels to exist on the row.
        txtDescriptionTitle.Text = descriptionTitle;
        txtDescription.Text = description;
    }

    public void SetInfo( string title, string subtitle, string rightSide, GameObject aImage, int diamondCount, int goldCount, ShopClickCallback aCallback, object aData, Card aCard )
    {
        // The cast selects the SpriteRoot overload, which hides the sprite image. The given object
        // is then placed at the sprite's local position.
        SetInfo( title, subtitle, rightSide, (SpriteRoot)null, diamondCount, goldCount, aCallback, aData, aCard );
        goImage = aImage;
        goImage.transform.parent = this.gameObject.transform;
        goImage.transform.localPosition = spriteImage.transform.localPosition;
    }

    public void UpdateCounts( int diamondCount, int goldCount )
    {
        // Update the subtitle
        if( goldCount > 0 && diamondCount > 0 )
        {
            // With gold 3 and diamonds 2 the subtitle is the translated gold text for 3, followed
            // by ", 2 " and the diamond word. If both counts are zero, the subtitle keeps whatever
            // text it already had.
            txtSubtitle.Text = Translations.GetString(1118, goldCount) + ", " + diamondCount + " " + Translations.GetString(1202);
        }
        else if( goldCount > 0 )
        {
            txtSubtitle.Text = Translations.GetString(1118, goldCount);
        }
        else if( diamondCount > 0 )
        {
            txtSubtitle.Text = diamondCount + " " + Translations.GetString(1202);
        }

        // Check Korean
        if( card is Hero && goldCount > 0 && Translations.CurrentLanguage == Languages.ko_KR )
        {
            // For a hero with gold in Korean, the gold text is rebuilt with an empty argument in
            // place of the count.
            txtSubtitle.Text = Translations.GetString( 1118, string.Empty );
        }

        GoldCount = goldCount;
        DiamondCount = diamondCount;
    }

    public void UpdatePrices( int availableInfluence )
    {
        // Make sure this is a valid entry
        if( price == null )
        {
            return;
        }

        // Check if it's enough
        if( price <= availableInfluence )
        {
            txtRightSide.Text = price + " ~";
        }
        else
        {
            // With price 50 and influence 40 the text becomes "[#dc3a29]50", then Color.white as
            // text, then " ~". A price equal to the influence shows plainly.
            txtRightSide.Text = "[#dc3a29]" + price.ToString() + Color.white + " ~";
        }
    }

    public void Pressed()
    {
        callback( data, 0 );
    }

    public void PressedSecondary()
    {
        callback( data, 2 );
    }

    public Card Card
    {
        get { return card; }
    }

    public object Data
    {
        get { return data; }
    }

    /// <summary>
    /// Overrides the price parsed from the right-side text, so UpdatePrices redraws using this
    /// value.
    /// </summary>
    public void SetTutorialPrice( int tutPrice )
    {
        price = tutPrice;
    }

    #endregion
}
