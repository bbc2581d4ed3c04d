/*
 * Shows one card, or one booster product, enlarged over a darkened background, and animates it in
 * and out. BringIn moves the view to its visible spot, fades in the background and extra items,
 * slides the picture holder into place, and clears bringinInProgress after transitionTime. Dismiss
 * fades everything out, and the zoomed object calls MoveOffscreen when its fade ends.
 * MoveOffscreen parks the view, destroys the shown object, and after a short delay clears
 * dismissInProgress, calls the popup delegate and shows the next queued card. In the main game,
 * the view follows UI mode changes from MainGameUIController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries.Server;
using Messages;
using GarbeRio.Extraordinaries.GameConstants;

public class ZoomedCardView : MonoBehaviour {
	
	public GameObject[] fadeItems = null;
	
	Transform cardPictureHolder = null;
	Vector3 cardPictureHolderOrigPos = Vector3.zero;
	public float transitionTime = 0f;
	
	public iTween.EaseType movementEase = iTween.EaseType.linear;
	
	SimpleSprite darkBackground = null;
	
	Vector3 hiddenPosition = new Vector3();
	Vector3 visiblePosition = new Vector3();
	
	public Vector3 offsetToNormalVisiblePosition = new Vector3();
	public Vector3 fadeInOffset = new Vector3();
	
	/// <summary>
	/// These two flags block overlapping transitions; a card requested during a transition is
	/// queued only when batched and is otherwise dropped.
	/// </summary>
	bool dismissInProgress = false;
	bool bringinInProgress = false;
	
	IfZoomedObject zoomedObject = null;
	
	bool mainGame = false;
	DelegatePopup del = null;
	
	bool dismissAllowed = true;
	
	Card displayedCard = null;
	string displayedProduct = null;
	
	/// <summary>
	/// Cards waiting for the current transition to end; SetDismissNotInProgress takes only one of
	/// them per dismissal.
	/// </summary>
	List<Card> displayQueue = new List<Card>();
	
	void Awake()
	{
		cardPictureHolder = transform.FindChild("Card Picture");
		cardPictureHolderOrigPos = cardPictureHolder.transform.localPosition;
		
		darkBackground = transform.FindChild("Background darkener").GetComponent<SimpleSprite>();
		
		InitPositions();
		
		// The view starts parked at hiddenPosition until BringIn.
		gameObject.transform.position = hiddenPosition;
	}
	
	void Start()
	{
		// The view subscribes to the event only when the main game UI exists at Start, and
		// OnDisable unsubscribes under the same flag.
		mainGame = (MainGameUIController.Instance != null);
		if(mainGame)
		{
			MainGameUIController.UIModeChanged += HandleUIModeChanged;
		}
	}
	
	public void InitPositions()
	{
		// The hidden spot sits at x equal to twice the orthographic size, level with the camera.
		// The visible spot is 20 units in front of the camera, raised by the device adjustment and
		// then shifted by offsetToNormalVisiblePosition.
		double positionAdjustment = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
		
		hiddenPosition = new Vector3(Camera.main.orthographicSize * 2, Camera.main.transform.position.y, gameObject.transform.position.z);
		visiblePosition = Camera.main.transform.position + new Vector3(0f, (float)positionAdjustment, 20f) + offsetToNormalVisiblePosition;
	}
	
	void OnDisable()
	{
		if(mainGame)
		{
			MainGameUIController.UIModeChanged -= HandleUIModeChanged;
		}
	}
	
	void HandleUIModeChanged (MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{
		if(newMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW)
		{
			// Shows a fresh copy from CardManager of the zoomed card's class, not the card object
			// itself; the non-batched mode drops requests that arrive during a transition.
			BringIn(CardManager.GetCopyOfCard(MainGameUIController.Instance.ZoomedCard.CardClass), true);
		}
		else if(newMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW_NON_BATCHED)
		{
			BringIn(CardManager.GetCopyOfCard(MainGameUIController.Instance.ZoomedCard.CardClass), false);
		}
		else if (newMode == MainGameUIController.UI_MODE.GAME_OVER)
		{
			Dismiss();
		}
	}
 
	public void BringIn(Card card, DelegatePopup del)
	{
		BringIn(card, true, del);
	}
	
	public void BringIn(Card card, bool batched)
	{
		BringIn(card, batched, null);
	}
	
	public void BringIn(Card card)
	{
		BringIn(card, true, null);
	}
	
	/// <summary>
	/// Returns without doing anything on null. During a transition, a batched card is queued; for
	/// example, two quick batched calls show the first card now and the second after the first is
	/// dismissed.
	/// </summary>
	public void BringIn(Card card, bool batched, DelegatePopup del)
	{
		if(card == null)
		{
			return;
		}
		
		if(dismissInProgress || bringinInProgress)
		{
			if(batched)
			{
				displayQueue.Add(card);
			}
			return;
		}

		bringinInProgress = true;
		
		displayedCard = card;
		this.del = del;
		
		AudioManager.Instance.PlaySfx(SFX.ZoomOnCard);
		
		// Setup destroys the previous zoomed prefab and sets zoomedObject, which the FadeIn call
		// below needs.
		Setup(card);
		
		iTween.Stop(gameObject);
		
		gameObject.transform.position = visiblePosition;
		
		darkBackground.SetColor(new Color(1f, 1f, 1f, 0f));
		iTweenHelper.FadeInGameObject(darkBackground.gameObject, transitionTime, 0f);
		foreach(GameObject item in fadeItems)
		{
			iTweenHelper.FadeInGameObject(item, transitionTime, 0f);
		}
		
		// The holder starts displaced by fadeInOffset and tweens back to its original local
		// position.
		cardPictureHolder.localPosition = cardPictureHolderOrigPos - fadeInOffset;
		iTween.MoveTo(cardPictureHolder.gameObject, iTween.Hash("position", cardPictureHolderOrigPos,
														        "easetype", movementEase,
														        "time", transitionTime,
														        "islocal", true));
		
		zoomedObject.FadeIn(transitionTime);
		
		// bringinInProgress stays true for transitionTime, so a Dismiss during the fade-in is
		// ignored.
		Invoke("BringInComplete", transitionTime);
		
		BroadcastMessage("BecomingVisible", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Unlike the card overload, this one ignores requests made during a transition instead of
	/// queueing them.
	/// </summary>
	public void BringIn(BoosterProduct product)
	{
		if(product == null || dismissInProgress || bringinInProgress)
		{
			return;
		}
		
		bringinInProgress = true;
		displayedProduct = product.productID;
		
		iTween.Stop(gameObject);
		
		gameObject.transform.position = visiblePosition;
		
		darkBackground.SetColor(new Color(1f, 1f, 1f, 0f));
		iTweenHelper.FadeInGameObject(darkBackground.gameObject, transitionTime, 0f);

		GameObject boosterPrefab = Instantiate(Resources.Load("CardStuff/ZoomedBoosterPrefab")) as GameObject;
		zoomedObject = boosterPrefab.GetComponent<IfZoomedBooster>();
		boosterPrefab.transform.parent = cardPictureHolder;
		boosterPrefab.transform.localPosition = Vector3.zero;
		
		((IfZoomedBooster)zoomedObject).BoosterProduct = product;
		
		
		zoomedObject.fadeOutCompleteMethodName = "MoveOffscreen";
		zoomedObject.fadeOutCompleteHandlerScript = this;
		
		foreach(GameObject item in fadeItems)
		{
			iTweenHelper.FadeInGameObject(item, transitionTime, 0f);
		}
						
		// The booster comes to rest at local (0,0,1) inside the holder, not at the holder's
		// original position.
		cardPictureHolder.localPosition = new Vector3(0f, 0f, 1f) - fadeInOffset;
		iTween.MoveTo(cardPictureHolder.gameObject, iTween.Hash("position", new Vector3(0f, 0f, 1f),
														        "easetype", movementEase,
														        "time", transitionTime,
														        "islocal", true));
		
		zoomedObject.FadeIn(transitionTime);
		
		Invoke("BringInComplete", transitionTime);
		
		BroadcastMessage("BecomingVisible", SendMessageOptions.DontRequireReceiver);
	}
	
	
	void Setup(Card card)
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same during the
		// loop and every child is destroyed.
		for(int i = 0; i < cardPictureHolder.childCount; i++)
		{
			Destroy(cardPictureHolder.transform.GetChild(i).gameObject);
		}
		
		GameObject cardPrefab = CardToPrefab.GetZoomedCard(card);
		cardPrefab.transform.parent = cardPictureHolder.transform;
		cardPrefab.transform.localPosition = Vector3.zero;
		
		zoomedObject = cardPrefab.GetComponent<IfZoomedCard>();
		
		zoomedObject.fadeOutCompleteMethodName = "MoveOffscreen";
		zoomedObject.fadeOutCompleteHandlerScript = this;
	}
	
	void BringInComplete()
	{
		bringinInProgress = false;
	}
	
	/// <summary>
	/// Called by name from zoomedObject's fade-out callback once its FadeOut ends.
	/// </summary>
	void MoveOffscreen()
	{
		gameObject.transform.position = hiddenPosition;
		
		for(int i = 0; i < cardPictureHolder.childCount; i++)
		{
			Destroy(cardPictureHolder.transform.GetChild(i).gameObject);
		}
		displayedCard = null;
		displayedProduct = null;
		
		Resources.UnloadUnusedAssets();
		
		StartCoroutine(SetDismissNotInProgress());
	}
	
	/// <summary>
	/// Calls del(false) at once, then del(true) after 0.4 seconds, once dismissInProgress is
	/// cleared. In the main game, the next queued card goes through MainGameUIController so the UI
	/// mode changes with it; otherwise it goes straight to BringIn.
	/// </summary>
	IEnumerator SetDismissNotInProgress()
	{
		if(del != null)
		{
			del(false);
		}
		yield return new WaitForSeconds(0.4f);
		dismissInProgress = false;
		
		if(del != null)
		{
			del(true);
		}
		
		if(displayQueue.Count > 0)
		{
			if(StateMachine.currentState == STATES.MainGame)
			{
				MainGameUIController.Instance.ShowZoomedViewOf(displayQueue[0]);
			}
			else
			{
				BringIn(displayQueue[0]);
			}
			displayQueue.RemoveAt(0);
		}
	}
	
	public void Dismiss()
	{
		// Ignored while a dismiss is running, while dismissing is disallowed, during a bring-in,
		// or when nothing is shown.
		if(dismissInProgress || !dismissAllowed || bringinInProgress || (displayedCard == null && DisplayedProduct == null))
		{
			return;
		}
		
		dismissInProgress = true;

		iTween.Stop(gameObject);
		
		if(mainGame)
		{
			MainGameUIController.Instance.ReturnToPreviousMode();
		}
		
		foreach(GameObject item in fadeItems)
		{
			iTweenHelper.FadeOutGameObject(item, transitionTime, 0f);
		}
		
		if(Shop.Instance != null && Shop.Instance.InfluenceCounter != null)
		{
			Shop.Instance.InfluenceCounter.HideBackground();
		}
		
		zoomedObject.FadeOut(transitionTime);
		iTweenHelper.FadeOutGameObject(darkBackground.gameObject, transitionTime, 0f);
		
		// Slides the holder away while the fades run; the move to hiddenPosition happens later, in
		// MoveOffscreen.
		iTween.MoveTo(cardPictureHolder.gameObject, iTween.Hash("position", -fadeInOffset,
														        "easetype", movementEase,
														        "time", transitionTime,
														        "islocal", true));
	}
	
	public Card DisplayedCard { get {return displayedCard;} }
	public string DisplayedProduct { get {return displayedProduct;} set { displayedProduct = value;} }
	
	public void SetDismissAllowed(bool allowed)
	{
		dismissAllowed = allowed;
	}
	
	public bool IsDismissInProgress()
	{
		return dismissInProgress;
	}
	
	/// <summary>
	/// Tweens the first SimpleSprite under the holder between full and half brightness over 0.5
	/// seconds through DarkenCardBase: true goes from 1 to 0.5, and false goes from 0.5 back to 1.
	/// </summary>
	public void DarkenShownCard(bool val)
	{
		float to = 1f;
		Hashtable ht = new Hashtable();
		
		if(val)
		{
			to = 0.5f;
			ht.Add("from", 1f);
			ht.Add("to", to);
			ht.Add("onupdate", "DarkenCardBase");
			ht.Add("time", 0.5f);
			iTween.ValueTo(gameObject, ht);
		}
		else
		{
			ht.Add("from", 0.5f);
			ht.Add("to", to);
			ht.Add("onupdate", "DarkenCardBase");
			ht.Add("time", 0.5f);
			iTween.ValueTo(gameObject, ht);
		}
	}
	
	void DarkenCardBase(float cVal)
	{
		cardPictureHolder.GetComponentInChildren<SimpleSprite>().SetColor(new Color(cVal, cVal, cVal, 1f));
	}
}
