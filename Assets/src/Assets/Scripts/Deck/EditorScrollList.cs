/*
 * Base for a horizontally paged, swipeable list of card buttons parented under a mover transform;
 * subclasses supply the layout, the add, move and remove operations, and the drag stages. Each
 * Update polls the mouse to swipe the mover and snap it to a page, moves any dragged copy toward
 * followPoint, and enables only items inside the widened viewport. An item's UIButton data is its
 * index in _cardItems, so every insert or removal must be followed by re-indexing. Press, drag and
 * release go through ButtonInputDelegate, locked to one pointer, while a value-change press is
 * delayed to tell a tap (zoom) from a double tap (move to the other list).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public abstract class EditorScrollList : MonoBehaviour
{
	/// <summary>
	/// Static, so one pointer owns card input across every list instance; -1 means free. PRESS
	/// claims it and CleanButtonInput frees it.
	/// </summary>
	public static int activePtr = -1;
	/// <summary>
	/// Seconds DelayButtonActivation waits for a second press on the same card before treating the
	/// first as a single tap.
	/// </summary>
	private const float doubleTapDelay = 0.5f;
	
	/// <summary>
	/// Builds a new list on each read, one CardCountData per cardCounts entry, in dictionary order.
	/// </summary>
	public List<CardCountData> CardCounts
	{
		get
		{
			List<CardCountData> list = new List<CardCountData>();
			
			foreach(int cardClass in cardCounts.Keys)
			{
				list.Add( new CardCountData(cardClass, cardCounts[cardClass]) );
			}
			
			return list;
		}
	}
	
	protected CardStorage cardStorage;
	protected DeckEditor deckEditor;
	/// <summary>
	/// Card class to number of copies held; IncrementCardCount and DecrementCardCount here change
	/// existing keys only and never add one.
	/// </summary>
	public Dictionary<int, int> cardCounts = new Dictionary<int, int>();
	public GameObject cardRingPrefab;
	public GameObject cardCountPrefab;
	
	public Transform mover;
	public UIButton buttonScrollLeft;
	public UIButton buttonScrollRight;
	
	/// <summary>
	/// Card items in display order; each item's UIButton data must equal its position here, because
	/// presses and offsets look items up by that index.
	/// </summary>
	protected List<GameObject> _cardItems = new List<GameObject>(32);
	private BoxCollider listArea;
	
	/// <summary>
	/// Vertical step SetCardOffset uses to lower cards that have fewer copies.
	/// </summary>
	protected float yOffset = 0.5f;
	
	/// <summary>
	/// Index of a card waiting for a possible second tap, or -1.
	/// </summary>
	private int cardPressed = -1;
	
	/// <summary>
	/// Viewport bounds set in Start; SetVisibleCardsActive enables an item only when its x and y
	/// fall between them.
	/// </summary>
	private float _visiblePosMin;
	private float _visiblePosMax;
	
	private float cardItemWidth;
	
	/// <summary>
	/// Temporary copy of the pressed card that follows the pointer; while it is non-null a drag is
	/// in progress and swipes are cancelled.
	/// </summary>
	protected Transform dragCard;
	/// <summary>
	/// Largest vertical world-space change CheckCurrentPage still accepts as a horizontal page
	/// swipe.
	/// </summary>
	[SerializeField]
	protected float _dragTreshold = 15f;
	/// <summary>
	/// Screen position from the previous swipe frame; Vector3.zero marks the first frame, which
	/// moves nothing.
	/// </summary>
	private Vector3 _swipeLastFrame = Vector3.zero;
	
	//slot specific offset for card when it's being dragged
	protected float dragCardZOffset = -0.2f;
	
	/// <summary>
	/// Index of the pressed card if it was available at press time, else -1; a drag can only start
	/// when this is set.
	/// </summary>
	protected int activeButtonIndex = -1;
	/// <summary>
	/// Card minus pointer position in x and y at press time, with z set to the card's z plus
	/// dragCardZOffset.
	/// </summary>
	protected Vector3 dragOffset = Vector3.zero;
	protected Vector3 followPoint = Vector3.zero;
	
	protected int currentPage = 0;
	
	/// <summary>
	/// Mover position captured in Awake; it anchors page 0 and the right-hand limit of a swipe.
	/// </summary>
	private Vector3 firstPagePosition = Vector3.zero;
	
	/// <summary>
	/// Items per page, used as a divisor by the page math.
	/// </summary>
	protected int cardItemsOnPage = 1;
	
	protected bool _swipe;
	/// <summary>
	/// Screen position where the swipe began; CheckCurrentPage overwrites it with its world-space
	/// conversion.
	/// </summary>
	private Vector3 swipeStartPos = Vector3.zero;
	
	/// <summary>
	/// Subclass hooks: slot position per index, list edits, and the drag stages ButtonInputDelegate
	/// calls.
	/// </summary>
	public abstract Vector3 GetPositionForCardItem(int index);
	public abstract void MoveCard(int cardClass, int index);
	public abstract void RemoveCard(int cardClass, int index);
	public abstract void AddCard(int cardClass);
	protected abstract bool BeginDrag(ref POINTER_INFO ptr);
	protected abstract void ButtonPressed(int cardClass);
	protected abstract void ButtonDragFirstTime (ref POINTER_INFO ptr);
	protected abstract void ButtonDrag(ref POINTER_INFO ptr);
	protected abstract void ButtonPress(ref POINTER_INFO ptr);
	protected abstract void ButtonRelease(ref POINTER_INFO ptr);
	protected abstract void ButtonTap(ref POINTER_INFO ptr);
	
	/// <summary>
	/// Stores the mover's starting position as page 0 and the BoxCollider that defines the
	/// swipeable area.
	/// </summary>
	protected virtual void Awake()
	{
		cardStorage = CardStorage.Instance;
		firstPagePosition = mover.position;
		listArea = transform.GetComponent<BoxCollider>();
	}
	
	protected virtual void Start()
	{
		// Widens the 0..1 viewport window by |aspect - 1| on each side; aspect 1.5 gives
		// -0.5..1.5, and aspect 0.75 gives -0.25..1.25.
		if(Camera.main.aspect > 1.0f)
		{
			_visiblePosMin = 1 - Camera.main.aspect;
			
		}else
		{
			_visiblePosMin = Camera.main.aspect - 1;
		}
		_visiblePosMax = 1 - _visiblePosMin;
		deckEditor = DeckEditor.Instance;
	}
	
	void Update()
	{
		// All list input and visibility updates pause while the editor's exit or trash menu is
		// open.
		if(deckEditor.ExitMenuActive || deckEditor.TrashMenuActive)
		{
			return;
		}
		CheckInput();
		MoveDragCard();
		SetVisibleCardsActive();
	}
	
	/// <summary>
	/// Mouse swipe handling: a press inside the list area starts a swipe, holding it drags the
	/// mover horizontally, and leaving the area or releasing snaps to a page.
	/// </summary>
	private void CheckInput()
	{
		Vector3 pointInWorld = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
		
		// A card drag takes priority, so an active swipe is ended without any page change.
		if(dragCard != null && _swipe)
		{
			CancelSwipe();
		}
		
		if(Input.GetButtonDown("Fire1") && IsPointOnListArea(pointInWorld))
		{
			_swipe = true;
			swipeStartPos = Input.mousePosition;
		}else
		if(Input.GetButton("Fire1") && _swipe && dragCard == null)
		{
			if(IsPointOnListArea(pointInWorld))
			{
				// Turns the previous screen point into world space and shifts the mover by the x
				// difference; last x 2.0 and current x 1.5 move the list 0.5 left. The clamp keeps
				// it no more than 1 unit right of page 0.
				if(_swipeLastFrame != Vector3.zero)
				{
					Vector3 newListPos = mover.position;
					
					Vector3 now = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					_swipeLastFrame = Camera.main.ScreenToWorldPoint(_swipeLastFrame);
					newListPos.x -= _swipeLastFrame.x - now.x;
					newListPos.x = Mathf.Clamp(newListPos.x, -10000, firstPagePosition.x + 1);
					InstantMoveListToPosition(newListPos);
				}
				// Stores the current screen position again, replacing the world point held in this
				// field during the move.
				_swipeLastFrame = Input.mousePosition;
			}else
			{
				// Moving out of the list area while holding ends the swipe and snaps to a page.
				_swipe = false;
				_swipeLastFrame = Vector3.zero;
				CheckCurrentPage(Input.mousePosition);
			}
		}else
		if(Input.GetButtonUp("Fire1"))
		{
			// A release ends an active swipe and snaps to a page.
			if(_swipe || (!IsPointOnListArea(pointInWorld) && _swipe))
			{
				CheckCurrentPage(Input.mousePosition);
				_swipe = false;
				_swipeLastFrame = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Snaps back to the current page without counting the movement as a page change.
	/// </summary>
	private void CancelSwipe()
	{
		CheckCurrentPage(Input.mousePosition, false);
		_swipe = false;
		_swipeLastFrame = Vector3.zero;
	}
	
	/// <summary>
	/// Compares the swipe's start and end in world space using differences of absolute coordinates.
	/// The page changes only when vertical change is under _dragTreshold and horizontal change is
	/// over 2; start x 3 and end x 0.5 give deltaX 2.5 and advance one page. The result is clamped
	/// and the mover animates to it.
	/// </summary>
	private void CheckCurrentPage(Vector3 swipeEndPos, bool allowPageChange = true)
	{
		swipeStartPos = Camera.main.ScreenToWorldPoint(swipeStartPos);
		swipeEndPos = Camera.main.ScreenToWorldPoint(swipeEndPos);
		float deltaX = Mathf.Abs(Mathf.Abs(swipeStartPos.x) - Mathf.Abs(swipeEndPos.x));
		float deltaY = Mathf.Abs(Mathf.Abs(swipeStartPos.y) - Mathf.Abs(swipeEndPos.y));
		if(allowPageChange && deltaY < _dragTreshold && deltaX > 2f)
		{
			if(swipeStartPos.x > swipeEndPos.x)
			{
				currentPage++;
			}else
			{
				currentPage--;
			}
		}
		currentPage = ClampPage(currentPage);
		MoveListToPage(currentPage, true);
	}
	
	/// <summary>
	/// Moves the drag copy at most 90 world units per second toward followPoint.
	/// </summary>
	private void MoveDragCard()
	{
		if(dragCard != null)
		{
			dragCard.position = Vector3.MoveTowards(dragCard.position, followPoint, Time.deltaTime * 90);
		}
	}
	
	/// <summary>
	/// Destroys all items, clears counts and instantly returns the mover and page to page 0.
	/// </summary>
	public virtual void Clean()
	{
		if(_cardItems.Count > 0)
		{
			ClearCardItemList();
		}
		if(cardCounts.Count > 0)
		{
			ClearCardCounts();
		}
		mover.position = new Vector3(firstPagePosition.x, mover.position.y, mover.position.z);
		ResetPagePosition();
	}
	
	/// <summary>
	/// Sums all counts and subtracts one when the sum is positive; counts 3 and 2 give 4.
	/// </summary>
	public int NumberOfCards()
	{
		int number = 0;
		foreach(KeyValuePair<int, int> keyVal in cardCounts)
		{
			number += keyVal.Value;
		}
		if(number > 0)
		{
			number--;
		}
		return number;
	}
	
	public void SetPositionForCardItem(GameObject go, int index)
	{
		Vector3 position = GetPositionForCardItem(index);
		go.transform.position = position;
	}
	
	/// <summary>
	/// Looks up the Card by class in CardStorage, then builds its button object through
	/// CardToPrefab.
	/// </summary>
	public GameObject CreateCardButtonGameObject(int cardClass)
	{
		Card card = cardStorage.GetCard(cardClass);
		GameObject card3D = CreateCardButtonGameObject(card);
		return card3D;
	}
	
	public GameObject CreateCardButtonGameObject(Card card)
	{
		GameObject card3D = CardToPrefab.GetSimpleUIButtonInstance(card);
		return card3D;
	}
	
	/// <summary>
	/// Places the ring 0.01 lower in z than the card and parents it to the card so it moves with
	/// it.
	/// </summary>
	public void AddRingsToCard(GameObject go)
	{
		Vector3 basePosition = go.transform.position;
		Vector3 offset = new Vector3(0, 0, -0.01f);
		GameObject ring = (GameObject)Instantiate(cardRingPrefab, basePosition + offset, Quaternion.identity);
		
		ring.transform.parent = go.transform;
	}
	
	public virtual void RefreshCardCountDisplay(GameObject go, int cardClass, int count, bool onlyNumber)
	{
	}
	
	public void SetCurrentCardOffset(GameObject go)
	{
		int count = GetCardCount(go);
		SetCardOffset(go, count);
	}
	
	/// <summary>
	/// Positions the card at its slot, found through its data index, then lowers it: by twice
	/// yOffset for 0 or 1 copies, by yOffset for 2, and not at all for 3 or more. With yOffset 0.5,
	/// one copy sits 1 unit below the slot.
	/// </summary>
	public void SetCardOffset(GameObject go, int count)
	{	
		Vector3 newPosition = GetPositionForCardItem(GetCardIndex(go));
		
		if(count < 2)
		{
			newPosition -= new Vector3(0, yOffset * 2f, 0);
		}else
		if(count == 2)
		{
			newPosition -= new Vector3(0, yOffset, 0);
		}else
		if(count > 2)
		{
			newPosition -= new Vector3(0, 0, 0);
		}
		
		SetCardRingActive(go, count);
		go.transform.position = newPosition;
	}
	
	/// <summary>
	/// Does nothing for a card class with no count entry.
	/// </summary>
	public virtual void SetCardRingActive(GameObject go)
	{
		int cardCount = 0;
		if(cardCounts.TryGetValue(GetCardClass(go), out cardCount))
		{
			SetCardRingActive(go, cardCount);
		}
	}
	
	public virtual void SetCardRingActive(GameObject go, int fixedCount)
	{
	}
	
	public void AddCardItemToList(GameObject go)
	{
		//adds to the end of list
		int index = _cardItems.Count;
		AddCardItemToList(go, index);
	}
	
	/// <summary>
	/// Appends when index equals Count, otherwise inserts; later items keep their old data indexes
	/// until ResetCardIndexes runs. Parenting to the mover makes the item scroll with the list.
	/// </summary>
	public void AddCardItemToList(GameObject go, int index)
	{
		if(_cardItems.Count == index)
		{
			_cardItems.Add(go);
		}else
		{
			_cardItems.Insert(index, go);
		}
		
		go.transform.parent = mover;
		SetPositionForCardItem(go, index);
		
		UIButton button = go.GetComponent<UIButton>();
		button.data = index;
		
		button.AddValueChangedDelegate(ButtonPressedDelegate);
		button.SetInputDelegate(ButtonInputDelegate);
	}
	
	public void ClearCardCounts()
	{
		cardCounts.Clear();
	}
	
	public void ClearCardItemList()
	{
		if(_cardItems.Count > 0)
		{
			foreach(GameObject go in _cardItems)
			{
				Destroy(go);
			}
			_cardItems.Clear();
		}
	}
	
	/// <summary>
	/// Re-indexes and repositions the remaining items before destroying the removed one.
	/// </summary>
	public void RemoveCardItemFromList(int index)
	{
		GameObject go = _cardItems[index];
		_cardItems.RemoveAt(index);
		ResetCardIndexes();
		ResetCardPositions();
		Destroy(go);
	}
	
	/// <summary>
	/// Repositions every item by list order but leaves data indexes unchanged.
	/// </summary>
	public void ReloadListItem()
	{
		for(int i = 0; i < _cardItems.Count; i++)
		{
			GameObject item = _cardItems[i];
			SetPositionForCardItem(item, i);
		}
	}
	
	/// <summary>
	/// Expects a UIButton whose data holds an int index.
	/// </summary>
	protected int GetButtonIndex(IUIObject obj)
	{
		UIButton button = obj as UIButton;
		int index = (int)button.data;
		return index;
	}
	
	/// <summary>
	/// Casts a ray from the point along +z, up to 100 units, against the list's own collider only.
	/// </summary>
	public bool IsPointOnListArea(Vector3 point)
	{
		Ray ray = new Ray(point, Vector3.forward);
		
		RaycastHit hit;
		if(listArea.Raycast(ray, out hit, 100.0f))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Pointer world position plus the x and y offset from the press, at the fixed drag z.
	/// </summary>
	public Vector3 DragPointWithOffset(ref POINTER_INFO ptr)
	{
		Vector3 pointInWorld = Camera.mainCamera.ScreenToWorldPoint(ptr.devicePos);
		
		float yPos = pointInWorld.y + dragOffset.y;
		float xPos = pointInWorld.x + dragOffset.x;
		return new Vector3(xPos, yPos, dragOffset.z);
	}
	
	/// <summary>
	/// Events are handled only when no pointer owns input or this pointer does, so a second finger
	/// cannot interfere.
	/// </summary>
	public void ButtonInputDelegate(ref POINTER_INFO ptr)
	{		
		if(activePtr < 0 || ptr.id == activePtr)
		{
			switch(ptr.evt)
			{
				case POINTER_INFO.INPUT_EVENT.PRESS:
				{
					// The pointer is claimed even for an unavailable card, but only an available
					// card records the index and offset a drag needs.
					activePtr = ptr.id;
					
					int index = GetButtonIndex(ptr.targetObj);
					GameObject cardListItem = _cardItems[index];
					
					if(IsCardAvailable(cardListItem))
					{
						activeButtonIndex = index;
						
						Vector3 cardContainerPosition = _cardItems[index].transform.position;
						
						Vector3 offset = cardListItem.transform.position - Camera.mainCamera.ScreenToWorldPoint(ptr.devicePos);
						dragOffset = new Vector3(offset.x, offset.y, cardContainerPosition.z + dragCardZOffset);
					}
					break;
				}
				case POINTER_INFO.INPUT_EVENT.RELEASE:
				case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
				{
					// The subclass finishes an active drag before the shared drag state is
					// cleared.
					if(dragCard != null)
					{
						ButtonRelease(ref ptr);
					}
					
					CleanButtonInput();
					break;
				}
				case POINTER_INFO.INPUT_EVENT.TAP:
				{
					if(dragCard != null)
					{
						ButtonTap(ref ptr);
					}
					
					CleanButtonInput();
					break;
				}
				case POINTER_INFO.INPUT_EVENT.DRAG:
				{
					if(dragCard != null)
					{
						// The first drag event after a press that BeginDrag accepts creates a copy
						// of the item at the item's position, stores the item index in its data
						// and calls ButtonDragFirstTime; later events go to ButtonDrag.
						ButtonDrag(ref ptr);
					}else
					if(dragCard == null && activeButtonIndex >= 0 && BeginDrag(ref ptr))
					{
						Debug.Log("Drag begun");
						
						GameObject cardListItem = _cardItems[activeButtonIndex];
						dragCard = CreateCardButtonGameObject(GetCardFromCardItem(cardListItem)).transform;
						UIButton dragButton = dragCard.GetComponent<UIButton>();
						dragButton.data = activeButtonIndex;
						
						dragCard.position = cardListItem.transform.position;
						
						ButtonDragFirstTime(ref ptr);
					}
					break;
				}
				case POINTER_INFO.INPUT_EVENT.NO_CHANGE:
				{
					break;
				}
				default:
				{
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Always frees the pointer; the index, offset and drag copy are reset only when a card was
	/// active, and a drag copy can exist only then.
	/// </summary>
	private void CleanButtonInput()
	{
		if(activeButtonIndex < 0)
		{
			activePtr = -1;
			return;
		}
		
		activeButtonIndex = -1;
		dragOffset = Vector3.zero;
		
		if(dragCard != null)
		{
			Destroy(dragCard.gameObject);
			dragCard = null;
		}
		
		activePtr = -1;
	}
	
	public void ButtonPressedDelegate(IUIObject obj)
	{	
		// A value-change press is ignored while a card is being dragged.
		if(dragCard != null)
		{
			return;
		}
		
		int index = GetButtonIndex(obj);
		
		ButtonPressed(index);
	}
	
	/// <summary>
	/// Restarting by name stops a pending wait, so a second press on the same card can turn it into
	/// a double tap.
	/// </summary>
	protected void ActivateButton(int index)
	{
		StopCoroutine("DelayButtonActivation");
		StartCoroutine("DelayButtonActivation", index);
	}
	/// <summary>
	/// First press stores the index and waits doubleTapDelay, then zooms the card. A second press
	/// on the same index within that time stops the first wait and runs with no delay, moving the
	/// card instead. cardPressed returns to -1 either way.
	/// </summary>
	private IEnumerator DelayButtonActivation(int index)
	{
		float waitSeconds = doubleTapDelay;
		bool doubleTap = false;
		if(cardPressed == index && cardPressed >= 0)
		{
			doubleTap = true;
			waitSeconds = 0;
		}
		cardPressed = index;

		yield return new WaitForSeconds(waitSeconds);

		if(doubleTap)
		{
			MoveCardToOtherList(index);
		}else
		{
			deckEditor.ZoomInCard(GetCardFromIndex(index));
		}
		cardPressed = -1;
	}
	
	protected virtual void MoveCardToOtherList(int index)
	{
		// Does nothing when the card has no copies left.
		if(!IsCardAvailable(_cardItems[index]))//self check
		{
			return;
		}
		
		GameObject cardItem = _cardItems[index];
		int cardClass = GetCardClass(cardItem);
		MoveCard(cardClass, index);
	}
	
	/// <summary>
	/// Elite cards map to CardManager.EliteVersionOf their class, so counts keep elite versions
	/// under their own key.
	/// </summary>
	public int GetCardClass(GameObject cardItem)
	{
		Card card = GetCardFromCardItem(cardItem);
		return card.IsElite ? CardManager.EliteVersionOf(card.CardClass) : card.CardClass;
	}
	
	public Card GetCardFromCardItem(GameObject cardItem)
	{
		return cardItem.transform.GetComponent<IfCard>().Card;
	}
	
	public int GetCardCount(GameObject cardItem)
	{
		int cardClass = GetCardClass(cardItem);
		return GetCardCount(cardClass);
	}
	
	/// <summary>
	/// Returns 0 for a class with no entry.
	/// </summary>
	public virtual int GetCardCount(int cardClass)
	{
		int count = 0;
		cardCounts.TryGetValue(cardClass, out count);
		return count;
	}
	
	public virtual void IncrementCardCount(int cardClass)
	{
		if(cardCounts.ContainsKey(cardClass))
		{
			cardCounts[cardClass]++;
			CardCountsChanged();
		}
	}
	
	/// <summary>
	/// Unknown classes are ignored, and the count has no lower bound here.
	/// </summary>
	public virtual void DecrementCardCount(int cardClass)
	{
		if(cardCounts.ContainsKey(cardClass))
		{
			cardCounts[cardClass]--;
			CardCountsChanged();
		}
	}
	
	//special method for whenever any other card count changes if needed
	public virtual void CardCountsChanged()
	{
	}
	
	public void ResetCardPositionsAndIndexes()
	{
		ResetCardPositionsAndIndexes(0);
	}
	
	public void ResetCardPositionsAndIndexes(int startIndex)
	{
		int count = _cardItems.Count;
		for(int i = 0; i < count; i++)
		{
			GameObject cardItem = _cardItems[i];
			SetPositionForCardItem(cardItem, i);
			SetCardIndex(cardItem, i);
		}
	}
	
	public void ResetCardIndexes()
	{
		ResetCardIndexes(0);
	}
	
	/// <summary>
	/// Items before startIndex keep their current data.
	/// </summary>
	public void ResetCardIndexes(int startIndex)
	{
		int count = _cardItems.Count;
		for(int i = startIndex; i < count; i++)
		{
			GameObject cardItem = _cardItems[i];
			SetCardIndex(cardItem, i);
		}
	}
	
	private void SetCardIndex(GameObject cardItem, int index)
	{
		UIButton go = cardItem.GetComponent<UIButton>();
		go.data = index;
	}
	
	public void ResetCardPositions()
	{
		ResetCardPositions(0);
	}
	
	public void ResetCardPositions(int startIndex)
	{
		int count = _cardItems.Count;
		for(int i = startIndex; i < count; i++)
		{
			GameObject cardItem = _cardItems[i];
			SetPositionForCardItem(cardItem, i);
		}
	}
	
	public virtual bool IsCardAvailable(int cardClass)
	{
		int count = GetCardCount(cardClass);
		if(count > 0)
		{
			return true;
		}
		return false;
	}
	
	public virtual bool IsCardAvailable(GameObject cardItem)
	{
		return IsCardAvailable(GetCardClass(cardItem));
	}
	
	/// <summary>
	/// Linear search by Card.CardClass directly, without the elite mapping GetCardClass applies;
	/// returns null when no item matches.
	/// </summary>
	public virtual GameObject GetCardItem(int cardClass)
	{
		int count = _cardItems.Count;
		for(int i = 0; i < count; i++)
		{
			GameObject item = _cardItems[i];
			
			int itemCardClass = item.GetComponent<IfCard>().Card.CardClass;
			if(itemCardClass == cardClass)
			{
				return item;
			}
		}
		return null;
	}
	
	public int GetCardIndex(int cardClass)
	{
		return GetCardIndex(GetCardItem(cardClass));
	}
	
	public int GetCardIndex(GameObject go)
	{
		return (int)go.GetComponent<UIButton>().data;
	}

	public Card GetCardFromIndex(int index)
	{
		GameObject cardItem = _cardItems[index];
		return GetCardFromCardItem(cardItem);
	}
	
	/// <summary>
	/// Returns null when no item holds the class.
	/// </summary>
	public Card GetCardFromCardClass(int cardClass)
	{
		GameObject cardItem = GetCardItem(cardClass);
		Card card = null;
		if(cardItem != null)
		{
			card = GetCardFromCardItem(cardItem);
		}
		return card;
	}
	
	public int IndexInPage(int index)
	{	
		int indexInPage = 0;
		return indexInPage;
	}
	
	/// <summary>
	/// True only when the page is beyond the last page; a negative page clamps upward and returns
	/// false.
	/// </summary>
	public bool IsPageEmpty(int page)
	{
		if(ClampPage(page) < page)
		{
			return true;
		}
		return false;
	}
	
	public int GetPage(int changePages)
	{	
		int page = currentPage + changePages;
		page = ClampPage(page);
		return page;
	}
	
	public int GetCurrentPage()
	{
		return currentPage;
	}
	
	/// <summary>
	/// 7 items at 3 per page give 7/3 = 2 with remainder 1, so the last page is 2; 6 items give 2
	/// with remainder 0, so it is 1; no items give 0.
	/// </summary>
	public int GetLastPage()
	{
		int itemCount = _cardItems.Count;
		int lastPage = _cardItems.Count / cardItemsOnPage;
		if(itemCount % cardItemsOnPage == 0 && lastPage > 0)
		{
			lastPage--;
		}
		return lastPage;
	}
	
	public int ClampPage(int page)
	{
		int lastPage = GetLastPage();
		
		if(page < 0)
		{
			page = 0;
		}else
		if(page > lastPage)
		{
			page = lastPage;
		}
		return page;
	}
	
	public int IndexIsOnPage(int index)
	{
		// With 3 per page, index 2 gives 3/3 = 1 with remainder 0, so page 0; index 3 gives page
		// 1; index 5 gives 2 minus 1, so page 1.
		int page = (index + 1)/ cardItemsOnPage;
		if((index + 1) % cardItemsOnPage == 0)
		{
			page--;
		}
		page = ClampPage(page);
		return page;
	}
	
	public virtual void MoveLeft()
	{
		MoveListToPage(GetPage(-1), true);
	}
	
	public virtual void MoveRight()
	{
		MoveListToPage(GetPage(1), true);
	}
	
	protected void MoveListToCard(int cardClass)
	{
		GameObject go = GetCardItem(cardClass);
		int index = GetCardIndex(go);
		MoveListToCardAtIndex(index);
	}
	
	protected void MoveListToCardAtIndex(int index)
	{
		int page = IndexIsOnPage(index);
		MoveListToPage(page, true);
	}
	
	/// <summary>
	/// A page whose first index is past the end falls back to the previous page's first index. The
	/// mover shifts by the gap between slot 0 and that slot, so the slot lands where slot 0
	/// started; slot 0 at x 0 and slot 3 at x 6 put the mover at firstPagePosition.x minus 6. y
	/// keeps its current value.
	/// </summary>
	public void MoveListToPage(int page, bool animate)
	{
		if(page == currentPage)
		{
			SetScrollButtonAvailability();
		}
		
		currentPage = page;
		
		int itemIndex = page * cardItemsOnPage;
		if(itemIndex >= _cardItems.Count)
		{
			itemIndex = (page - 1) * cardItemsOnPage;
		}
		
		Vector3 newPosition = firstPagePosition;
		if(_cardItems.Count > 0)
		{
			Vector3 firstPosition = GetPositionForCardItem(0);
			Vector3 newPosition2 = GetPositionForCardItem(itemIndex);

			float zOffset = firstPosition.z - newPosition2.z;
			float xOffset = firstPosition.x - newPosition2.x;
			newPosition = new Vector3(firstPagePosition.x + xOffset, mover.position.y, firstPagePosition.z + zOffset);
		}
		
		if(animate)
		{
			MoveListToPosition(newPosition);
		}else
		{
			InstantMoveListToPosition(newPosition);
		}
		SetScrollButtonAvailability();
	}
	
	public void ResetPagePosition()
	{
		currentPage = 0;
		InstantMoveListToPosition(firstPagePosition);
	}
	
	public void InstantMoveListToPosition(Vector3 pos)
	{
		mover.position = pos;
	}
	
	public void MoveListToPosition(Vector3 pos)
	{
		// Animates the mover over 0.5 seconds with iTween.
		iTween.MoveTo(mover.gameObject, pos, 0.5f);
	}
	
	/// <summary>
	/// Right scrolling is disabled on the last page and left scrolling on page 0, so a single page
	/// disables both.
	/// </summary>
	public void SetScrollButtonAvailability()
	{
		int lastPage = GetLastPage();
		
		if(currentPage == lastPage)
		{
			buttonScrollRight.controlIsEnabled = false;
		}else
		{
			buttonScrollRight.controlIsEnabled = true;
		}
		
		if(currentPage == 0)
		{
			buttonScrollLeft.controlIsEnabled = false;
		}else
		{
			buttonScrollLeft.controlIsEnabled = true;
		}
	}
	
	/// <summary>
	/// With 3 per page, page 1 enables items 2 through 7 and disables all others.
	/// </summary>
	public void SetCardItemsActiveOnPage(int page)
	{
		//card items from previous page
		int startIndex = (page * cardItemsOnPage) - 1;
		//card items from next page
		int endIndex = (page * cardItemsOnPage) + cardItemsOnPage + 1;
		SetCardItemsActive(startIndex, endIndex, true);
	}
	
	//assumes order is no important
	public void SetCardItemsActiveOnPages(int page1, int page2)
	{
		int startIndex = 0;
		int endIndex = 0;
		if(page1 < page2)
		{
			//card items from previous page
			startIndex = (page1 * cardItemsOnPage) - 1;
			//card items from next page
			endIndex = (page2 * cardItemsOnPage) + cardItemsOnPage + 1;
		}else
		{
			//card items from previous page
			startIndex = (page2 * cardItemsOnPage) - 1;
			//card items from next page
			endIndex = (page1 * cardItemsOnPage) + cardItemsOnPage + 1;
		}
		
		SetCardItemsActive(startIndex, endIndex, true);
	}
	
	/// <summary>
	/// Range is inclusive, and items outside it get the opposite state.
	/// </summary>
	public void SetCardItemsActive(int startIndex, int endIndex, bool active)
	{
		int count = _cardItems.Count;
		if(count == 0)
		{
			return;
		}
		for(int i = 0; i < count; i++)
		{
			GameObject cardItem = _cardItems[i];
			if(i >= startIndex && i <= endIndex)
			{
				cardItem.SetActiveRecursively(active);
			}else
			{
				cardItem.SetActiveRecursively(!active);
			}
		}
	}
	
	/// <summary>
	/// Runs every Update and sets each item's active state from its viewport position, touching
	/// only items whose state differs; this replaces any state set by SetCardItemsActive on the
	/// next frame.
	/// </summary>
	private void SetVisibleCardsActive()
	{
		int count = _cardItems.Count;
		if(count == 0)
		{
			return;
		}
		for(int i = 0; i < count; i++)
		{
			GameObject cardItem = _cardItems[i];
			
			Vector3 cardPosInView = Camera.main.WorldToViewportPoint(cardItem.transform.position);
			
			bool visibleInView = cardPosInView.x >= _visiblePosMin && cardPosInView.x <= _visiblePosMax &&
				cardPosInView.y >= _visiblePosMin && cardPosInView.y <= _visiblePosMax;
			if(cardItem.active != visibleInView)
			{
				cardItem.SetActiveRecursively(visibleInView);
			}
		}
	}
}
