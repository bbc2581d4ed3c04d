/*
 * Opens the zoomed view of the card held by the parent's IfCard component when clicked, but only
 * while the UI is awaiting input or inspecting a card.
 */
using GarbeRio.GameEngine;
using UnityEngine;

public class IfAbility : MonoBehaviour
{
	public void click()
	{
		if(MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.AWAITING_INPUT || MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.CARD_INSPECT) {
		    MainGameUIController.Instance.ShowZoomedViewOfNonBatched(GetCard());
        }
	}

    private Card GetCard()
    {
        GameObject parentGameObject = gameObject.transform.parent.gameObject;
        IfCard IfCardLogic = parentGameObject.GetComponent<IfCard>();
        return IfCardLogic.Card;
    }
}
