/*
 * Keeps a shop button's enabled and visible state in step with events from the Shop, picking which
 * event to follow from type: buy, sell or convert. Sell and convert buttons also follow tutorial
 * highlight events, adding or removing a particle effect under the button. Handlers are added in
 * OnEnable and removed in OnDisable, where every handler is removed whatever the type. Removing a
 * C# event handler that was never added has no effect.
 */
using UnityEngine;

public class ShopBuyButtonState : MonoBehaviour
{
    #region Private variables

    private UIButton button;

    private PackedSprite image;

    #endregion

    #region Public variables

    public Shop shop;

    /// <summary>
    /// Read only in OnEnable, so a change takes effect on the next enable.
    /// </summary>
    public Type type;

    #endregion

    #region Unity functions

    void Awake()
    {
        button = GetComponent<UIButton>();
        image = gameObject.GetComponentInChildren<PackedSprite>();
    }

    void OnEnable()
    {
        switch( type )
        {
            case Type.BUY:
                shop.BuyButtonStateChangedEvent += UpdateBuyButton;
                break;
            case Type.SELL:
                shop.SellButtonStateChangedEvent += UpdateButtonState;
                TutorialUIController.SellButtonHighlight += UpdateButtonHighlightState;
                break;
            case Type.CONVERT:
                shop.ConvertButtonStateChangedEvent += UpdateButtonState;
                TutorialUIController.UpgradeButtonHighlight += UpdateButtonHighlightState;
                break;
        }
    }

    void OnDisable()
    {
        shop.BuyButtonStateChangedEvent -= UpdateBuyButton;
        shop.SellButtonStateChangedEvent -= UpdateButtonState;
        shop.ConvertButtonStateChangedEvent -= UpdateButtonState;
        TutorialUIController.SellButtonHighlight -= UpdateButtonHighlightState;
        TutorialUIController.UpgradeButtonHighlight -= UpdateButtonHighlightState;
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Forces the button off when the price exceeds the cached influence and
    /// IsActiveProductPurchasedHero is true. For example, a price of 50 against influence 30
    /// disables it whatever enabled says. Otherwise the flag passes through unchanged.
    /// </summary>
    private void UpdateBuyButton( bool enabled )
    {
        if( shop.ActiveProductPrice > shop.InfluenceCounter.GetInfluence() && shop.IsActiveProductPurchasedHero() )
        {
            UpdateButtonState( false );
        }
        else
        {
            UpdateButtonState( enabled );
        }
    }

    /// <summary>
    /// Disabling both blocks presses and hides the button along with its child sprite.
    /// </summary>
    private void UpdateButtonState( bool enabled )
    {
        button.controlIsEnabled = enabled;
        button.Hide( !enabled );
        image.Hide( !enabled );
    }

    private void UpdateButtonHighlightState( bool enabled )
    {
        if( enabled )
        {
            Transform particles = null;
            if( transform != null )
            {
                // Unity names instantiated copies with "(Clone)", so this finds an effect added
                // earlier and keeps repeated highlights from stacking.
                particles = transform.FindChild( "TutorialParticles(Clone)" );
            }

            if( particles == null )
            {
                GameObject _particles = (GameObject)Instantiate( Resources.Load( "Support/TutorialParticles" ) );
                TutorialParticles.SetupParticles( _particles.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.SHOP_BUTTON );
                _particles.transform.parent = transform;
                Vector3 newPos = transform.position;
                // The effect is placed 0.1 units further along z than the button.
                newPos.z += 0.1f;
                _particles.transform.position = newPos;
            }
        }
        else
        {
            Transform particles = null;
            if( transform != null )
            {
                particles = transform.FindChild( "TutorialParticles(Clone)" );
            }

            if( particles != null && particles.gameObject != null )
            {
                // The particles are stopped before their object is destroyed.
                particles.GetComponentInChildren<ParticleSystem>().Stop();
                Destroy( particles.gameObject );
            }
        }
    }

    #endregion

    #region Main data type

    public enum Type
    {
        BUY,
        SELL,
        CONVERT
    }

    #endregion
}
