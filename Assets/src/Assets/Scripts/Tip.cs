/*
 * Shows a translated tooltip for one of the TIP_ID board elements, with an arrow aimed at a given
 * position. _CreateTip instantiates the prefab and only records the id and target. Start, which
 * Unity runs after that call returns, uses them to place the tooltip, set its text and size its
 * background, then subscribes to pointer input. Any press then destroys the tooltip, and OnDisable
 * removes the pointer listener so the destroyed tip is no longer called.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script to display a tooltip pointing to the given world position of a UI element.
/// </summary>
public class Tip : MonoBehaviour
{
    public enum TIP_ID
    {
        DOMINATION_PLAYER,
        DOMINATION_OPPONENT,
        STRONGHOLD_PLAYER,
        STRONGHOLD_OPPONENT,
        RESOURCE_LOCATION,
        DEPLOYMENT_LOCATION,
        RESOURCES_PLAYER,
        RESOURCES_OPPONENT,
        DECK_PLAYER,
        DECK_OPPONENT,
        DISCARD_PLAYER,
        DISCARD_OPPONENT,
        TURN_MARKER
    }

    public PackedSprite bgTop;

    public PackedSprite bgMiddle;

    public PackedSprite bgBottom;

    public SimpleSprite bgArrow;

    public SpriteText tipText;

    /// <summary>
    /// Target position handed over by _CreateTip and read once in Start; changing it afterwards
    /// does not move the tooltip.
    /// </summary>
    private Vector3 pointingTo;

    private TIP_ID tip;

    /// <summary>
    /// Both colors are turned into strings with Color.ToString and passed to every translation
    /// lookup in GetTextFromID.
    /// </summary>
    private static Color defaultColor = Color.white;
    private static Color highlightColor = new Color32(144, 212, 227, 255);

    //RES INDEX
    private static int dominationPlayer   = 1307;
    private static int dominationOpponent = 1308;
    private static int strongholdPlayer   = 1309;
    private static int strongholdOpponent = 1310;
    private static int resourceLocation   = 1311;
    private static int deploymentLocation = 1312;
    private static int resourcesPlayer    = 1313;
    private static int resourcesOpponent  = 1314;
    private static int deckPlayer         = 1315;
    private static int deckOpponent       = 1316;
    private static int discardPlayer      = 1317;
    private static int discardOpponent    = 1318;
    private static int turnMarker         = 1319;

    private static List<string> highlightWords;

    public static Tip _CreateTip(TIP_ID id, Vector3 pointingTo)
    {
        // Loads the Support/Tip prefab from Resources and creates it at the origin; the cast and
        // the GetComponent call below expect that prefab to be a GameObject carrying this
        // component.
        GameObject tipGO = (GameObject)Instantiate(Resources.Load("Support/Tip"), Vector3.zero, Quaternion.identity);
        //Move the tooltip slightly closer to the camera.  This way we don't have to change the UI layers all around.
        tipGO.transform.position += new Vector3(0, 0, -19);

        Tip tipScript = tipGO.GetComponent<Tip>();
        // Only stored here, because Start has not run yet; positioning and text wait until Unity
        // calls it.
        tipScript.tip        = id;
        tipScript.pointingTo = pointingTo;

        return tipScript;
    }

    private void Start()
    {
        SetPosition(pointingTo);
        SetText(tip);
        UIManager.instance.AddMouseTouchPtrListener(PointerInfoDelegate); //Listen for a touch and dismiss the tip when we get there.
    }

    private void OnDisable()
    {
        UIManager.instance.RemoveMouseTouchPtrListener(PointerInfoDelegate);
    }

    void PointerInfoDelegate( POINTER_INFO ptr )
    {
        // Only press events dismiss the tip; any other event type is ignored.
        if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )
        {
            Dismiss();
        }
    }

    /// <summary>
    /// The body moves to 38% of the target's x and 2 units below it, while the arrow alone takes
    /// the exact target x, so it still points at the target when the body is pulled toward x = 0.
    /// Example: target (10, 5) puts the body at (3.8, 3) and the arrow at x 10, with both z values
    /// kept.
    /// </summary>
    private void SetPosition(Vector3 pointingTo)
    {
        //Some magic number, they're the only ones that seem to be consistent.
        //Forgive the silly calculation, I just need this plane to have wiggle room.
        gameObject.transform.position = new Vector3(pointingTo.x * 0.38f, pointingTo.y - 2.0f, transform.position.z);
        bgArrow.transform.position    = new Vector3(pointingTo.x, bgArrow.transform.position.y, bgArrow.transform.position.z);
    }

    private void SetText(TIP_ID id)
    {
        string text = GetTextFromID(id);
        tipText.Text = text;
        SetHeight();
    }

    //Sets the height of the middle of the tooltip according to the text's indepth size.
    //The middle isn't anchored to the bottom but to the top so we also move the bottom to make up for the difference. 
    private void SetHeight()
    {
        // Example: text spanning y 2.0 to -1.2 gives 3.2, plus the 0.8 buffer makes 4.0; the
        // middle then hangs 4 units down from local 0 and the bottom cap sits at local y -4, right
        // under it.
        float height = tipText.TopLeft.y - tipText.BottomRight.y;
        height += 0.8f;   //Add Some buffer to the height.

        bgMiddle.Setup(bgMiddle.width, height);
        bgMiddle.SetAnchor(SpriteRoot.ANCHOR_METHOD.UPPER_CENTER);
        bgMiddle.transform.localPosition = new Vector3(0, 0, bgMiddle.transform.localPosition.z);
        bgBottom.SetAnchor(SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER);
        bgBottom.transform.localPosition = new Vector3(0, -height, bgBottom.transform.localPosition.z);
    }

    /// <summary>
    /// Destroying the object also disables it, which runs OnDisable and unregisters the pointer
    /// listener.
    /// </summary>
    public void Dismiss()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Maps each TIP_ID to its resource index and fetches the translated string, passing the
    /// highlight and default color strings as two extra arguments. s starts as the default color's
    /// string, so an id without a case would return that; every current TIP_ID value has a case.
    /// </summary>
    private string GetTextFromID(TIP_ID id)
    {
        string s = defaultColor.ToString();
        switch (id)
        {
            case TIP_ID.STRONGHOLD_PLAYER:
                s = Translations.GetString(strongholdPlayer, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.STRONGHOLD_OPPONENT:
                s = Translations.GetString(strongholdOpponent, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DOMINATION_PLAYER:
                s = Translations.GetString(dominationPlayer, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DOMINATION_OPPONENT:
                s = Translations.GetString(dominationOpponent, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.RESOURCE_LOCATION:
                s = Translations.GetString(resourceLocation, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DEPLOYMENT_LOCATION:
                s = Translations.GetString(deploymentLocation, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.RESOURCES_PLAYER:
                s = Translations.GetString(resourcesPlayer, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.RESOURCES_OPPONENT:
                s = Translations.GetString(resourcesOpponent, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DECK_PLAYER:
                s = Translations.GetString(deckPlayer, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DECK_OPPONENT:
                s = Translations.GetString(deckOpponent, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DISCARD_PLAYER:
                s = Translations.GetString(discardPlayer, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.DISCARD_OPPONENT:
                s = Translations.GetString(discardOpponent, highlightColor.ToString(), defaultColor.ToString());
                break;
            case TIP_ID.TURN_MARKER:
                s = Translations.GetString(turnMarker, highlightColor.ToString(), defaultColor.ToString());
                break;
            default:
                break;
        }
        return s;
    }
}
