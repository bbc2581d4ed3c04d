/*
 * IfZoomedCardReward
 * 
 * Zoomable reward card with tweened animations.
 * 
 * When the user touches the card, the card zooms in to present
 * itself to the user. The zoom remains in place until the user
 * touches it again, which returns the card to its initial position.
 * The card can also be rotated to show or hide its back image.
 */
using UnityEngine;
using GarbeRio.GameEngine;

/// <summary>
/// Reward card that zooms on touch and flips between front and back. Flips run as two width tweens:
/// squash x to 0, move the back image, then stretch back out.
/// </summary>
public class IfZoomedCardReward : IfZoomedCard {

    public Transform backImage;				// the card's back image
    public float RotateAnimationTime = 0.5f;// animation time

    public float ZoomAnimationTime = 1f;	// zoom animation time

    private UIButton touchHandler;			// handles the touches
    private Vector3 zoomedPosition = new Vector3(0, 0, -2);	// the zoom position
    private Vector3 zoomedScale = Vector3.one;				// the zoom scale
    private Vector3 defaultPosition;		// the default position
    private Vector3 defaultScale;			// the default scale
    private float backImageZ = 0.02f;		// default z of the back image

    /// <summary>
    /// A card set while an animation runs waits here. RotateShow applies it, or
    /// RotateHideAnimationComplete does, which then shows the card again.
    /// </summary>
    private Card switchToCard = null;		// hold card change until animation complete
    private bool zoomed = false;			// whether or not the card is "zoomed"
    private bool animationRunning = false;	// animation in progress
    private bool visible = true;			// whether or not the card front should show

    /// <summary>
    /// Set the card.
    /// </summary>
    public override Card Card {
        get { return base.Card; }
        set {
            // Changing the card mid-animation would swap the picture during a tween, so the change
            // is held in switchToCard instead.
            if (!animationRunning) {
                base.Card = value;
            } else {
                switchToCard = value;
            }
        }
    }

    /// <summary>
    /// Whether or not the card is zoomed.
    /// </summary>
    public bool Zoomed {
        set {
            zoomed = value;
            // zoomed size
            BoxCollider c = touchHandler.collider as BoxCollider;
            // The collider grows to 50x50 while zoomed so a touch anywhere on the enlarged card
            // registers, and shrinks back to 22x34 otherwise. This setter uses touchHandler, so it
            // only works after Start.
            if (zoomed) {
                c.size = new Vector3(50, 50, 0);
            } else {
                c.size = new Vector3(22, 34, 0);
            }
        }
        get { return zoomed; }
    }

    /// <summary>
    /// Whether or not the animation is running.
    /// </summary>
    public bool AnimationRunning {
        get { return animationRunning; }
    }

    /// <summary>
    /// Gets the reference to the touch handler and
    /// sets it up for touch events.
    /// </summary>
    protected override void Start() {
        base.Start();

        // get the touch handler
        touchHandler = transform.FindChild("TouchHandler").GetComponent<UIButton>();
        // UIButton calls the handler by name, so renaming CardPressed breaks the touch.
        touchHandler.scriptWithMethodToInvoke = this;
        touchHandler.methodToInvoke = "CardPressed";

        // get default values
        defaultPosition = transform.localPosition;
        // The pose at Start is what ZoomOut returns to; moving the card later without updating
        // these sends it back to the old spot.
        defaultScale = transform.localScale;
    }

    /// <summary>
    /// The touch handler method. When the card is pressed the zooming
    /// or zooming back will start.
    /// </summary>
    private void CardPressed() {
        Debug.Log("Card pressed");
        // ZoomOut sets animationRunning before the second check runs, so one press never zooms out
        // and straight back in.
        if (zoomed && !animationRunning)
            ZoomOut();
        // A card hidden with RotateHide cannot be zoomed in.
        if (!zoomed && !animationRunning && visible)
            ZoomIn();
        
    }

    /// <summary>
    /// Makes the card rotate and show.
    /// </summary>
    /// <param name="animate"></param>
    public void RotateShow(bool animate = true) {
        
        // Returns before visible changes, so a missing card leaves the hidden state untouched.
        if (Card == null) return;
        
        // apply a card change that was held during an animation
        if (switchToCard != null) {
			base.Card = switchToCard;
			switchToCard = null;
        }
        visible = true;
        if (animate) RotateCardAnimation(true);
        else {
            // The sign of the back image's z decides which side faces out: +0.02 here, -0.02 when
            // hidden.
            backImage.localPosition = new Vector3(backImage.localPosition.x, backImage.localPosition.y, backImageZ);
        }
    }

    /// <summary>
    /// Makes the card rotate and hide.
    /// </summary>
    /// <param name="animate"></param>
    public void RotateHide(bool animate = true) {
        visible = false;
        if (animate) RotateCardAnimation(false);
        else {
            backImage.localPosition = new Vector3(backImage.localPosition.x, backImage.localPosition.y, backImageZ * -1);
        }
    }

    /// <summary>
    /// Starts the rotate animation by scaling the card to zero width
    /// in half of the rotate animation time.
    /// </summary>
    private void RotateCardAnimation(bool visible) {
        // The visible parameter is not read. ScaleToZeroCompleted reads the field, which
        // RotateShow or RotateHide must set before this call. Example: RotateAnimationTime 0.5
        // gives two 0.25 s halves.
        animationRunning = true;

        // add listener
        iTween.ScaleTo(gameObject, iTween.Hash(
			"time", RotateAnimationTime * 0.5f,
			"islocal", true,
			"x", 0,
			"oncomplete", "ScaleToZeroCompleted",
			"oncompletetarget", gameObject));
    }

    /// <summary>
    /// Called when the card has "shrunk" to visually notable format.
    /// </summary>
    private void ScaleToZeroCompleted() {
        // The back image is moved while the card has zero width, so the swap is never seen. The
        // second half restores x scale to 0.35, not defaultScale.
        float z = visible ? backImageZ : backImageZ * -1;
        backImage.localPosition = new Vector3(backImage.localPosition.x, backImage.localPosition.y, z);

        // back to initial state but from the opposite direction
        iTween.ScaleTo(gameObject, iTween.Hash(
			"time", RotateAnimationTime * 0.5f, "islocal", true,
			"x", 0.35f,
			"oncomplete", "AnimationComplete",
			"oncompletetarget", gameObject));
    }

    /// <summary>
    /// Call back for RotateShow.
    /// </summary>
    private void RotateShowAnimationComplete() {
        AnimationComplete();
    }

    /// <summary>
    /// Callback for RotateHide.
    /// </summary>
    private void RotateHideAnimationComplete() {
        AnimationComplete();
        if (switchToCard != null) {
            base.Card = switchToCard;
            RotateShow(true);
        }
    }

    /// <summary>
    /// Call to zoom the card in.
    /// </summary>
    private void ZoomIn() {
        // Zoomed is set first so the collider resizes at once. Presses are ignored until
        // AnimationComplete runs.
        Zoomed = true;
        animationRunning = true;
        // add animations
        iTween.MoveTo(gameObject, iTween.Hash("time", ZoomAnimationTime, "islocal", true,
            "x", zoomedPosition.x, "y", zoomedPosition.y, "z", zoomedPosition.z));
        // Move and scale share one duration, so only the scale tween reports completion.
        iTween.ScaleTo(gameObject, iTween.Hash("time", ZoomAnimationTime, "islocal", true,
            "x", zoomedScale.x, "y", zoomedScale.y, "z", zoomedScale.z, "oncomplete", "AnimationComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Call to zoom the card out.
    /// </summary>
    private void ZoomOut() {
        // Same order as ZoomIn: collider shrinks first, presses are locked until the scale tween
        // completes.
        Zoomed = false;
        animationRunning = true;
        // add animations
        iTween.MoveTo(gameObject, iTween.Hash("time", ZoomAnimationTime, "islocal", true,
            "x", defaultPosition.x, "y", defaultPosition.y, "z", defaultPosition.z));
        iTween.ScaleTo(gameObject, iTween.Hash("time", ZoomAnimationTime, "islocal", true,
            "x", defaultScale.x, "y", defaultScale.y, "z", defaultScale.z, "oncomplete", "AnimationComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Method that sets the animation running state to false.
    /// </summary>
    private void AnimationComplete() {
        animationRunning = false;
    }
}
