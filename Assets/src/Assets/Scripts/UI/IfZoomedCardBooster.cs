/*
 * Drives a booster card shown in the shop. It reads taps and drags from a child TouchHandler
 * button and works out a swipe direction. While the drag lasts, the card trails it along that
 * axis. The card is then tweened off screen and the ShopBoosterView sbv is told. Start must run
 * first because it finds the handler the delegates are attached to. The swipe direction, the
 * swiped flag and the drag offset are shared by the input, drag-drop and per-frame paths, and they
 * are reset when a card finishes hiding.
 */
using UnityEngine;

public class IfZoomedCardBooster : IfZoomedCard {
    /// <summary>
    /// NONE is -1, so the other values start at 0; NONE means no swipe has been decided yet.
    /// </summary>
    private enum SwipeDirection { NONE = -1, LEFT, RIGHT, UP, DOWN };

    /// <summary>
    /// Distance in device pointer units that either axis must exceed before a press counts as a
    /// swipe.
    /// </summary>
    private float swipeThreshold = 2.5f;
    bool firstUpdate = true;
    
    /// <summary>
    /// The two positions differ only in z (-35 versus -25), and Hidden switches between them.
    /// </summary>
    private Vector3 visiblePos = new Vector3(0, -2.15f, -35);
    private Vector3 hiddenPos = new Vector3(0, -2.15f, -25);
    private SwipeDirection direction;
    /// <summary>
    /// Vector3.zero means not yet recorded: Begin fills it once and HidingComplete clears it again.
    /// </summary>
    private Vector3 thOrigPos = Vector3.zero;
    /// <summary>
    /// Touch handler world coordinate on the swipe axis, taken on the first frame of a drag. The
    /// card then moves by the handler's displacement rather than jumping to the handler.
    /// </summary>
    private float dragOffset;
    private bool swiped;
    private bool _hidden;
    private bool _lastCard;
    private UIButton touchHandler;
    public ShopBoosterView sbv;

    /// <summary>
    /// Setting this also moves the card. Once Start has found the handler, it also turns dragging
    /// off while hidden. Both delegates ignore input while hidden.
    /// </summary>
    public bool Hidden {
        get { return _hidden; }
        set {
            _hidden = value;
            if (_hidden) {
                transform.localPosition = hiddenPos;
                if (touchHandler != null)
                    touchHandler.IsDraggable = false;
            } else {
                transform.localPosition = visiblePos;
                if (touchHandler != null)
                    touchHandler.IsDraggable = true;
            }
        }
    }

    public bool LastCard { 
        get { return _lastCard; } 
        set { _lastCard = value; }
    }

    protected override void Start() {
        base.Start();

    	// Needs a child named TouchHandler with a UIButton; without it this throws and no
    	// delegates are set.
    	touchHandler = transform.FindChild("TouchHandler").GetComponent<UIButton>();
        SetDelegates();
    }

    public void SetDelegates() {
        touchHandler.SetDragDropDelegate(new EZDragDropDelegate(EZDragDropDelegate));
        touchHandler.SetInputDelegate(new EZInputDelegate(EZInputDelegate));
    }

    public void ReleaseDelegates() {
        touchHandler.RemoveDragDropDelegate(new EZDragDropDelegate(EZDragDropDelegate));
        touchHandler.RemoveInputDelegate(new EZInputDelegate(EZInputDelegate));
    }

    public void EZInputDelegate(ref POINTER_INFO ptr) {
        if (Hidden)
            return;
        // A tap always sends the card off to the right, the same 27 units as a RIGHT swipe. UI
        // input stays locked until the tween's HidingComplete callback.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			UIManager.instance.LockInput();
        	iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(27,0,0), "time", .3f, "oncomplete", "HidingComplete"));
        	sbv.MovePileImage();
        } else if (ptr.active && !swiped) {
            // Offsets are origin minus current, so dragging up or right gives negative values.
            // Example: origin (10,10) and current (11,14) give dy -4 and dx -1. Since |dy| exceeds
            // 2.5 the press counts as swiped; the vertical axis dominates and dy < 0, giving UP.
            var dy = ptr.origPos.y - ptr.devicePos.y;
            var dx = ptr.origPos.x - ptr.devicePos.x;
            if (dy < -swipeThreshold || dy > swipeThreshold ||
                dx > swipeThreshold || dx < -swipeThreshold) {
                swiped = true;
            }
            // The direction is decided on the call that crosses the threshold and is then fixed.
            // Later calls fail the !swiped test until a release clears the flag.
            if (swiped) {
                if (Mathf.Abs(dy) > Mathf.Abs(dx))
                    direction = dy < 0 ? 
                        SwipeDirection.UP : SwipeDirection.DOWN;
                else
                    direction = dx < 0 ? 
                        SwipeDirection.RIGHT : SwipeDirection.LEFT;
            }
        } else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
                        || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			//reset swipe
			swiped = false;
        }
    }

    public virtual void EZDragDropDelegate(EZDragDropParams parms) {
        if (Hidden)
            return;
        if (parms.evt == EZDragDropEvent.Begin) {
            // Recorded only on the first drag since the last hide, so later Begin events don't
            // overwrite the handler's starting position.
            if (thOrigPos == Vector3.zero)
                thOrigPos = touchHandler.transform.localPosition;
            sbv.MovePileImage();
        } else if (parms.evt == EZDragDropEvent.Cancelled) {
            direction = SwipeDirection.NONE;
        } else if (parms.evt == EZDragDropEvent.Dropped) {
			UIManager.instance.LockInput();
            // If no direction was decided, the vector is zero and the card stays put, yet
            // HidingComplete still runs after 0.3 s.
            iTween.MoveBy(gameObject, iTween.Hash("amount", GetVectorForDirection(direction), "time", .3f, "oncomplete", "HidingComplete"));
            direction = SwipeDirection.NONE;
            // Makes GetPosition capture a fresh offset on the next drag.
            firstUpdate = true;
            dragOffset = 0;
        }
    }

    private void HidingComplete() {
        thOrigPos = Vector3.zero;
        // Returns the handler to its local origin after the drag carried it away.
        touchHandler.transform.localPosition = thOrigPos;
        direction = SwipeDirection.NONE;
		swiped = false;
        // The last card hides the whole view instead of handing over to the next booster.
        if (LastCard)
			sbv.Hide(true, false);
        else
            sbv.HidingComplete(this);
    }

    public void BoosterHidingComplete() {
        sbv.BoosterHidingComplete();
    }

    private void GetPosition() {
        // If no direction exists yet on the first frame, the offset is not taken but firstUpdate
        // is still cleared. The drag then keeps the earlier offset, which is zero after a drop.
        if (firstUpdate) {
            if (direction == SwipeDirection.UP || direction == SwipeDirection.DOWN)
                dragOffset = touchHandler.transform.position.y;
            else if (direction == SwipeDirection.LEFT || direction == SwipeDirection.RIGHT)
                dragOffset = touchHandler.transform.position.x;
            firstUpdate = false;
        }
        Vector3 position = transform.position;
        // The card only follows in the swipe direction, never back. Example for UP with offset
        // 1.0: a handler y of 1.5 gives 0.5, which raises a card at 0.2 to 0.5. If the handler
        // comes back to 1.1, that gives 0.1 and the card stays at 0.5.
        switch (direction) {
            case SwipeDirection.UP:
                if (touchHandler.transform.position.y - dragOffset > position.y)
                    position.y = touchHandler.transform.position.y - dragOffset;
                break;
            case SwipeDirection.DOWN:
                if (touchHandler.transform.position.y - dragOffset < position.y)
                    position.y = touchHandler.transform.position.y - dragOffset;
                break;
            case SwipeDirection.LEFT:
                if ((touchHandler.transform.position.x - dragOffset) < position.x)
                    position.x = touchHandler.transform.position.x - dragOffset;
                break;
            case SwipeDirection.RIGHT:
                if ((touchHandler.transform.position.x - dragOffset) > position.x)
                    position.x = touchHandler.transform.position.x - dragOffset;
                break;
        }
        transform.position = position;
    }

    /// <summary>
    /// Vertical throws go 40 units and horizontal throws 27; NONE yields no movement.
    /// </summary>
    Vector3 GetVectorForDirection(SwipeDirection direction)
    {
        switch (direction)
        {
            case SwipeDirection.UP:
                return new Vector3(0, 40, 0);
            case SwipeDirection.DOWN:
                return new Vector3(0, -40, 0);
            case SwipeDirection.LEFT:
                return new Vector3(-27, 0, 0);
            case SwipeDirection.RIGHT:
                return new Vector3(27, 0, 0);
            default:
                return Vector3.zero;
        }
    }
    
    /// <summary>
    /// Tracking runs only while the handler is being dragged.
    /// </summary>
    void Update() {
        if (touchHandler != null && touchHandler.IsDragging)
            GetPosition();
    }

}
