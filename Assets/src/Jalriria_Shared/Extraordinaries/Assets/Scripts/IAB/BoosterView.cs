/*
 * Lays out a booster's cards as a centred grid of mini cards under the "Holder" child. Each card
 * gets a cover button on top: tapping a cover hides it, and tapping a card opens it in the zoomed
 * view. Show resets the layout cursor, builds the cards and moves the view to visiblePosition.
 * Hide destroys every child of Holder, moves the view to hiddenPosition and calls the callback
 * that Show stored.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;

public class BoosterView : MonoBehaviour
{
    public GameObject boosterCoverPrefab;
    public ZoomedCardView zoomedView;
    Transform holder;

    public int rows;
    public int columns;
    
    public Vector3 size;

    public Vector3 hiddenPosition;
    public Vector3 visiblePosition;

    /// <summary>
    /// Added to every card's position and subtracted twice in each cover's local offset.
    /// </summary>
    Vector3 adjustment = new Vector3(0.11f, 0f, 0f);

    int addedItemsCount;
    int totalItemCount;

    float gapX;
    float gapY;
    Vector3 posHelper;

    System.Action delDismissed;

    public void Awake()
    {
        holder = transform.FindChild("Holder");

        // rows and columns must be at least 2; with 1, the float division by zero gives an
        // infinite gap. For example, size.x 6 and columns 4 give gapX 2.
        gapX = size.x / (columns - 1);
        gapY = size.y / (rows - 1);
    }

    public void Show(List<Card> cards, System.Action dismissed)
    {
        delDismissed = dismissed;

        addedItemsCount = 0;
        totalItemCount = cards.Count;
        
        // The cursor starts at the top-left corner of the size box, at local z -1.
        posHelper = new Vector3(-size.x / 2f, size.y / 2f, -1.0f);
        
        foreach (var card in cards)
        {
            var cardGO = CreateNewCardGO(card);
            CreateCover(cardGO);
        }

        transform.position = visiblePosition;
    }

    public void Hide()
    {
        // Unity's Destroy takes effect at the end of the frame, so removing children while
        // iterating Holder does not disturb the loop.
        foreach (Transform item in holder)
        {
            Destroy(item.gameObject);
        }

        transform.position = hiddenPosition;

        if (delDismissed != null)
            delDismissed();
    }

    public GameObject CreateNewCardGO(Card card)
    {
        var go = CardToPrefab.GetMiniCardInstanceForMenus(card, true, true);
        go.transform.parent = holder;
        go.transform.localPosition = posHelper + adjustment;

        var button = go.GetComponent<UIButton>();
        button.AddValueChangedDelegate(ShowFull);
        
        posHelper += new Vector3(gapX, 0.0f, 0.0f);
        ++addedItemsCount;

        // After each full row the cursor returns to the left and moves down a row. If fewer than
        // columns cards remain, that last row is centred: with columns 4, gapX 2 and 6 cards, the
        // remaining 2 start at x -1 and sit at -1 and 1.
        if (addedItemsCount % columns == 0)
        {
            posHelper += new Vector3(-columns * gapX, -gapY, 0.0f);

            int remainingItems = totalItemCount - addedItemsCount;

            if (remainingItems < columns)
            {
                posHelper.x = -(remainingItems - 1) * gapX / 2f;
            }
        }

        return go;
    }

    void CreateCover(GameObject parent)
    {
        var cover = Object.Instantiate(boosterCoverPrefab) as GameObject;
        cover.transform.parent = parent.transform;
        // Local offset of (-0.22, 0, -1) from the card, placing the cover in front of it.
        cover.transform.localPosition = Vector3.back - 2f * adjustment;

        var button = cover.GetComponent<UIButton>();
        button.AddValueChangedDelegate(HideCover);
    }

    void HideCover(IUIObject cover)
    {
        UIButton topBooster = cover as UIButton;
        // Only the cover button is hidden, uncovering the card beneath it; the cover is not
        // destroyed until Hide.
        topBooster.Hide(true);

    }

    void ShowFull(IUIObject cover)
    {
        // Expects the mini card instance to carry an IfCard component holding its Card.
        IfCard tmp = cover.gameObject.GetComponent<IfCard>();

        zoomedView.BringIn(tmp.Card);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Editor-only outline of the grid area, drawn at the view's position with the size used
        // for layout.
        Gizmos.DrawWireCube(transform.position, size);
    }
}
