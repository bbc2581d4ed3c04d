/*
 * Fills the combat tutorial page with three mini card previews when the object wakes: for each
 * configured card id it takes a copy of the card from CardManager, builds a menu mini card from it
 * and parents it under the matching transform.
 */
using UnityEngine;

public class TutorialCombatPage : MonoBehaviour
{
    public Transform parentToughnessCard;
    public Transform parentFastAttackCard;
    public Transform parentSlowAttackCard;

    public int toughnessCardId;
    public int fastAttackCardId;
    public int slowAttackCardId;

    void Awake()
    {
        GameObject go;
        GarbeRio.GameEngine.Card card = GarbeRio.GameEngine.CardManager.GetCopyOfCard(toughnessCardId);
        go = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
        go.transform.parent        = parentToughnessCard;
        // Vector3.back places the card at local (0, 0, -1), one unit off its parent on z.
        go.transform.localPosition = Vector3.back;

        card = GarbeRio.GameEngine.CardManager.GetCopyOfCard(fastAttackCardId);
        go = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
        go.transform.parent        = parentFastAttackCard;
        go.transform.localPosition = Vector3.back;

        card = GarbeRio.GameEngine.CardManager.GetCopyOfCard(slowAttackCardId);
        go = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
        go.transform.parent        = parentSlowAttackCard;
        go.transform.localPosition = Vector3.back;
    }
}
