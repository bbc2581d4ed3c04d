/*
 * Builds card GameObjects from prefabs under Resources: hand-sized cards, table or menu mini
 * cards, full-size cards and zoomed cards. Shared layer prefabs (rings, stat indicators, disabled
 * overlays, flash, circular template) are kept in static fields, loaded the first time they are
 * needed and reused after that. ReleaseCaches nulls some of these fields and unloads unused
 * assets; the builders reload any field that is null on their next call. getPrefabFor and
 * GetMiniCardInstance assemble a card body and its child layers. The UI and menu variants call
 * them and then add or swap components for their use.
 */
using UnityEngine;
using System;

using GarbeRio.GameEngine;

public class CardToPrefab {
	
	// caches
	static GameObject circularCardTemplate;
	
	static GameObject cardFlashPrefab;
	
	static GameObject cardRingHandPrefab;
	static GameObject cardRingHandElitePrefab;
	static GameObject cardRingTablePrefab;
	static GameObject cardRingTableElitePrefab;
	
	static GameObject cardStatIndicatorTablePrefab;
	static GameObject cardStatIndicatorHandPrefab;
	static GameObject cardStatIndicatorSmallMenuPrefab;
	
	static GameObject cardDisabledHandPrefab;
	static GameObject cardDisabledTablePrefab;
	
	static GameObject cardShadowHandPrefab;
	
	static GameObject zoomedCardPrefab;
	
	/// <summary>
	/// Convenience overload that asks for every optional layer.
	/// </summary>
	public static GameObject getPrefabFor (Card card) {
		return getPrefabFor(card, true, true, true, true);
	}
	
	public static GameObject getPrefabFor (Card card, bool ring, bool statIndicators, bool shadow, bool disabledLayer) {
		// An UNDEFINED card class pauses the editor with Debug.Break, but the method still goes on
		// to build the card.
		if (card.CardClass == CardCode.UNDEFINED) {
			Debug.Break();
		}
		// Each cache is filled by Resources.Load only while it is null, so the first call pays the
		// load cost and later calls reuse the prefab. Only the hand-side layers are loaded here.
		if (circularCardTemplate == null) {
			circularCardTemplate = Resources.Load("CardStuff/CircularCardTemplate", typeof(GameObject)) as GameObject;
		}
		if (cardRingHandPrefab == null) {
			cardRingHandPrefab = Resources.Load("CardStuff/CardRingHand", typeof(GameObject)) as GameObject;
		}
		if (cardRingHandElitePrefab == null) {
			cardRingHandElitePrefab = Resources.Load("CardStuff/CardRingHandElite", typeof(GameObject)) as GameObject;
		}
		if (cardStatIndicatorHandPrefab == null) {
			cardStatIndicatorHandPrefab = Resources.Load("CardStuff/CardStatIndicatorHand", typeof(GameObject)) as GameObject;
		}
		if (cardDisabledHandPrefab == null) {
			cardDisabledHandPrefab = Resources.Load("CardStuff/CardDisabledHand", typeof(GameObject)) as GameObject;
		}
		
		// The prefab is picked by the normal version of the card class, so classes that map to the
		// same normal class share one prefab. For example, if NormalVersionOf returns 12, the path
		// is HandCards/Card12.
		int normalCardClass = CardManager.NormalVersionOf(card.CardClass);
		GameObject cardGO = UnityEngine.Object.Instantiate(Resources.Load("HandCards/Card" + (int)normalCardClass, typeof(GameObject))) as GameObject;
		
		// A circular object is built from the card with the template and parented at local z
		// -0.03. The card's own renderer is destroyed only after CreateFromGO has had the card
		// object to work from.
		GameObject circularCollider = CircularMesh.CreateFromGO (cardGO, circularCardTemplate);
		circularCollider.transform.parent = cardGO.transform;
		circularCollider.transform.localPosition = new Vector3 (0, 0, -0.03f);
		
		UnityEngine.Object.Destroy(cardGO.renderer);
		
		// Each layer gets its own local z so no two share a depth: ring -0.05, stat indicator
		// -0.1, disabled overlay -0.15. Elite cards take the elite ring prefab.
		if (ring) {
			GameObject cardRing;
			if (card.IsElite) {
				cardRing = UnityEngine.Object.Instantiate(cardRingHandElitePrefab) as GameObject;
			} else {
				cardRing = UnityEngine.Object.Instantiate(cardRingHandPrefab) as GameObject;
			}
			cardRing.transform.parent = cardGO.transform;
			cardRing.transform.localPosition = new Vector3 (0, 0, -0.05f);
		}
		
		// The CHEATS switches can suppress the stat indicator and the disabled overlay even when
		// the caller asks for them.
		if (statIndicators && !CHEATS.DisableCardStatIndicators) {
			GameObject cardStatIndicator = UnityEngine.Object.Instantiate(cardStatIndicatorHandPrefab) as GameObject;
			cardStatIndicator.transform.parent = cardGO.transform;
			cardStatIndicator.transform.localPosition = new Vector3 (0, 0, -0.1f);
		}
		
		if (disabledLayer && !CHEATS.DisableHandCardDisabledOverlay) {
			GameObject disabledCardOverlay = UnityEngine.Object.Instantiate(cardDisabledHandPrefab) as GameObject;
			disabledCardOverlay.transform.parent = cardGO.transform;
			disabledCardOverlay.transform.localPosition = new Vector3 (0, 0, -0.15f);
		}
		
		return cardGO;
	}
	
	/// <summary>
	/// Main-game hand card; the card reference is stored on an added IfMainGameCard component.
	/// </summary>
	public static GameObject GetUIButtonInstance (Card card) {
		GameObject cardGO = getPrefabFor (card);
		
		cardGO.AddComponent<IfMainGameCard>().Card = card;
		return cardGO;
	}
	public static GameObject GetUIListButtonInstance (Card card) {
		GameObject cardGO = getPrefabFor (card);
		// The prefab's UIButton settings are copied into a new UIListButton. Copy has to run
		// before the original is destroyed, because it reads from it.
		UIButton button = cardGO.GetComponent<UIButton>();
		
		cardGO.AddComponent<UIListButton>().Copy(button, ControlCopyFlags.All);
		
		UnityEngine.Object.Destroy(button);
		
		cardGO.AddComponent<IfCard>().Card = card;
		return cardGO;
	}
	
	public static GameObject GetSimpleUIButtonInstance (Card card) {
		GameObject cardGO = getPrefabFor (card);
		cardGO.AddComponent<IfCard>().Card = card;
		
		return cardGO;
	}

	/// <summary>
	/// Returns a fresh instance of the full-size art for the card's normal class, with no layers
	/// added and no card reference attached.
	/// </summary>
	public static GameObject GetFullCardSprite (Card card) {
		int normalCardClass = CardManager.NormalVersionOf(card.CardClass);
		GameObject cardTextural = Resources.Load("FullCards/FullSizeCard" + (int)normalCardClass, typeof(GameObject)) as GameObject;
		GameObject cardGO = UnityEngine.Object.Instantiate(cardTextural) as GameObject;
		
		return cardGO;
	}
	
	/// <summary>
	/// Every card shares one zoomed prefab. The card is attached through the IfZoomedCard
	/// component, which the prefab must carry.
	/// </summary>
	public static GameObject GetZoomedCard (Card card) {
		if (zoomedCardPrefab == null) {
			zoomedCardPrefab = Resources.Load("CardStuff/zoomedCardPrefab", typeof(GameObject)) as GameObject;
		}
		GameObject cardGO = UnityEngine.Object.Instantiate (zoomedCardPrefab) as GameObject;
		IfZoomedCard ifzc = cardGO.GetComponent<IfZoomedCard>();
		ifzc.Card = card;
		
		return cardGO;
	}
	
	
	/// <summary>
	/// Builds a small card for the table or, with forMenus, for menus. Menu cards skip the circular
	/// object, keep their renderer and use the small menu stat indicator instead of the table one.
	/// </summary>
	public static GameObject GetMiniCardInstance (Card card, bool ring, bool stats, bool disabledOverlay, bool forMenus) {
		if (cardFlashPrefab == null) {
			cardFlashPrefab = Resources.Load("CardStuff/CardFlashPrefab", typeof(GameObject)) as GameObject;
		}
		
		if (circularCardTemplate == null) {
			circularCardTemplate = Resources.Load("CardStuff/CircularCardTemplate", typeof(GameObject)) as GameObject;
		}
		if (cardRingTablePrefab == null) {
			cardRingTablePrefab = Resources.Load("CardStuff/CardRingTable", typeof(GameObject)) as GameObject;
		}
		if (cardRingTableElitePrefab == null) {
			cardRingTableElitePrefab = Resources.Load("CardStuff/CardRingTableElite", typeof(GameObject)) as GameObject;
		}
		if (cardStatIndicatorTablePrefab == null) {
			cardStatIndicatorTablePrefab = Resources.Load("CardStuff/CardStatIndicatorTable", typeof(GameObject)) as GameObject;
		}
		if (cardDisabledTablePrefab == null) {
			cardDisabledTablePrefab = Resources.Load("CardStuff/CardDisabledTable", typeof(GameObject)) as GameObject;
		}
		if (cardStatIndicatorSmallMenuPrefab == null) {
			cardStatIndicatorSmallMenuPrefab = Resources.Load("CardStuff/cardStatIndicatorSmallMenu", typeof(GameObject)) as GameObject;
		}

		 
		int normalCardClass = CardManager.NormalVersionOf(card.CardClass);
		GameObject cardTextural = Resources.Load("TableCards/miniCard" + (int)normalCardClass, typeof(GameObject)) as GameObject;
		GameObject cardGO = UnityEngine.Object.Instantiate(cardTextural) as GameObject;
		if (!forMenus) {
			GameObject circularCollider = CircularMesh.CreateFromGO (cardGO, circularCardTemplate);
			circularCollider.transform.parent = cardGO.transform;
			circularCollider.transform.localPosition = new Vector3 (0, 0, -0.03f);
			UnityEngine.Object.Destroy(cardGO.renderer);
		}
		
		// The miniCard prefab must carry IfMiniCard. It receives the card and, when stats are
		// added, the indicator's CardStatIndicatorCommon.
		IfMiniCard ifmc = cardGO.GetComponent<IfMiniCard>();
		ifmc.Card = card;
		
		// Table layers have their own depths: ring -0.2, disabled overlay -0.1, flash -0.11, stat
		// indicator -0.5.
		if (ring) {
			//create the ring
			GameObject cardRing;
			if (card.IsElite) {
				cardRing = UnityEngine.Object.Instantiate(cardRingTableElitePrefab) as GameObject;
			} else {
				cardRing = UnityEngine.Object.Instantiate(cardRingTablePrefab) as GameObject;
			}
			cardRing.transform.parent = cardGO.transform;
			cardRing.transform.localPosition = new Vector3 (0, 0, -0.2f);
		}
		
		if (stats && !CHEATS.DisableCardStatIndicators) {
			GameObject cardStatIndicator;
			if (forMenus) {
				cardStatIndicator = UnityEngine.Object.Instantiate(cardStatIndicatorSmallMenuPrefab) as GameObject;
			} else {
				cardStatIndicator = UnityEngine.Object.Instantiate(cardStatIndicatorTablePrefab) as GameObject;
			}
			ifmc.StatIndicator = cardStatIndicator.GetComponent<CardStatIndicatorCommon>();
			cardStatIndicator.transform.parent = cardGO.transform;
			cardStatIndicator.transform.localPosition = new Vector3 (0, 0, -0.5f);
		}
		
		// The flash is created only together with the disabled overlay, and this overlay is not
		// gated by a CHEATS switch.
		if (disabledOverlay) {
			GameObject cardDisabled = UnityEngine.Object.Instantiate(cardDisabledTablePrefab) as GameObject;
			cardDisabled.transform.parent = cardGO.transform;
			cardDisabled.transform.localPosition = new Vector3 (0, 0, -0.1f);
			
			GameObject cardFlash = UnityEngine.Object.Instantiate(cardFlashPrefab) as GameObject;
			cardFlash.transform.parent = cardGO.transform;
			cardFlash.transform.localPosition = new Vector3 (0, 0, -0.11f);
		}
		
		return cardGO;
	}
	
	/// <summary>
	/// Menu card with the ring always, stats only when withStats, and no disabled overlay.
	/// IfMiniCard is swapped for an IfCard holding the same card, which is read before Destroy is
	/// called. The prefab's UIButton is made non-draggable.
	/// </summary>
	public static GameObject GetMiniCardInstanceForMenus (Card card, bool asButton, bool withStats = false) {
		GameObject cardGO = GetMiniCardInstance(card, true, withStats, false, true);
		IfMiniCard ifmc = cardGO.GetComponent<IfMiniCard>();
		
		cardGO.AddComponent<IfCard>().Card = ifmc.Card;
		UnityEngine.Object.Destroy(ifmc);
		
		UIButton button = cardGO.GetComponent<UIButton>();
		button.IsDraggable = false;

		// For a non-button, a BoxCollider of size zero is added and customCollider is set, so the
		// collider has no extent.
		if (!asButton) {
			BoxCollider collider = cardGO.AddComponent<BoxCollider>();
			collider.size = Vector3.zero;
			button.customCollider = true;
		}
		
		return cardGO;
	}
	
	/// <summary>
	/// Nulls these caches and asks Unity to unload assets that are no longer referenced. The
	/// builders reload any nulled prefab on their next call.
	/// </summary>
	public static void ReleaseCaches () {
		cardRingHandPrefab = null;
		
		cardRingTablePrefab = null;
		
		cardStatIndicatorTablePrefab = null;
		cardStatIndicatorHandPrefab = null;
		cardStatIndicatorSmallMenuPrefab = null;
		
		cardDisabledHandPrefab = null;
		cardDisabledTablePrefab = null;
		
		cardShadowHandPrefab = null;
		
		zoomedCardPrefab = null;
		
		
		Resources.UnloadUnusedAssets();
	}
}
