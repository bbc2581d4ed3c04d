/*
 * Fills a text label with either the shop's active product price or its count, chosen by content,
 * each time BecomingVisible or CardCountChangedHandler runs. The price is hidden when the shop
 * cannot buy or the price is negative, and it gets a red colour tag when the cached influence is
 * below it. The count uses a translated format string.
 */
using UnityEngine;

public class ShopPriceCountLabel : MonoBehaviour
{
    private SpriteText sprite;
    public Shop shop;

    #region Public variables

    public Content content;

    #endregion

    void Awake()
    {
        sprite = GetComponent<SpriteText>();
    }

    void BecomingVisible()
    {
        // Taken from Shop.Instance on each call, replacing the inspector value.
        shop = Shop.Instance;
        
        switch( content )
        {
            case Content.PRICE:
                if( !shop.CanBuy )
                {
                    sprite.Hide( true );
                    break;
                }

                string before = string.Empty; int price = shop.ActiveProductPrice, influence = shop.InfluenceCounter.GetInfluence();
                
                if( influence < price )
                {
                    before = "[#dc3a29]";
                } 

                // Only a negative price hides the label, so a price of zero is still shown.
                if( price >= 0 )
                {
                    sprite.Text = before + price.ToString() + Color.white + " ~";
                    sprite.Hide( false );
                }
                else
                {
                    sprite.Hide( true );
                }
                break;
            case Content.COUNT:
                int count = shop.ActiveProductCount;
                if( count < 0 )
                {
                    // Negative counts are shown as 0.
                    count = 0;
                }
                sprite.Text = string.Format( Translations.GetString(1118), count.ToString() );
                break;
            default:
                break;
        }
    }

    void CardCountChangedHandler()
    {
        // Rebuilds the label text in the same way BecomingVisible does.
        BecomingVisible();
    }

    #region Content enum
    public enum Content
    {
        PRICE,
        COUNT
    }
    #endregion
}
