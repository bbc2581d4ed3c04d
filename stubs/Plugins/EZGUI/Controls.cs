// Stand-in for EZ GUI's controls (AutoSpriteControlBase, UIButton, UIButton3D, UIListButton, UIStateToggleBtn, UITextField, UIProgressBar):
// they keep text, state, data and delegates; Press() and DragTo() play a tap and a drag through them, as EZ GUI's input does.
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	public object data;
	// Set by the editor in EZ GUI; here the SpriteText on the control's object or a child of it, if any.
	[HideInInspector]
	public SpriteText spriteText;
	public string text = "";
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	public bool isDraggable;
	public bool customCollider;
	[SerializeField]
	protected bool m_controlIsEnabled = true;
	protected bool dragging;
	protected bool dropHandled;
	protected bool cancelled;
	protected Vector3 dragStartPos;
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	protected EZDragDropDelegate dragDropDelegate;

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public virtual string Text
	{
		get { return Label() != null ? spriteText.Text : text; }
		set
		{
			text = value;
			if (Label() != null)
				spriteText.Text = value;
		}
	}

	SpriteText Label()
	{
		if (spriteText == null)
		{
			spriteText = GetComponent<SpriteText>();
			foreach (Transform child in transform)
				if (spriteText == null)
					spriteText = child.GetComponent<SpriteText>();
		}
		return spriteText;
	}

	public override void Hide(bool tf)
	{
		base.Hide(tf);
		if (Label() != null)
			spriteText.Hide(tf);
	}

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public IUIContainer Container { get; set; }
	public bool IsDraggable { get { return isDraggable; } set { isDraggable = value; } }
	public bool IsDragging { get { return dragging; } }
	public bool DropHandled { get { return dropHandled; } set { dropHandled = value; } }
	public GameObject DropTarget { get; set; }
	public bool UseDefaultCancelDragAnim { get; set; } = true;

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
	public void RemoveInputDelegate(EZInputDelegate del) { inputDelegate -= del; }
	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate -= del; }
	public void SetDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate = del; }
	public void AddDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate += del; }
	public void RemoveDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate -= del; }

	// Whether the pointer reaches this control now: enabled, shown, active, input not locked.
	public virtual bool TakesInput()
	{
		return this != null && m_controlIsEnabled && !hidden && gameObject.active && !UIManager.instance.blockInput;
	}

	// The pointer over world point at.
	POINTER_INFO Pointer(POINTER_INFO.INPUT_EVENT evt, IUIObject target, Vector3 at)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.id = 0;
		ptr.active = evt != POINTER_INFO.INPUT_EVENT.RELEASE && evt != POINTER_INFO.INPUT_EVENT.RELEASE_OFF && evt != POINTER_INFO.INPUT_EVENT.TAP;
		ptr.camera = Camera.main;
		ptr.devicePos = ptr.camera.WorldToScreenPoint(at);
		ptr.origPos = ptr.camera.WorldToScreenPoint(dragStartPos);
		ptr.targetObj = target;
		ptr.ray = ptr.camera.ScreenPointToRay(ptr.devicePos);
		return ptr;
	}

	POINTER_INFO Pointer(POINTER_INFO.INPUT_EVENT evt, IUIObject target)
	{
		return Pointer(evt, target, transform.position);
	}

	// A tap on the control (the host's `tap` command): PRESS then TAP through OnInput. False if the control takes no input now.
	public bool Press()
	{
		if (!TakesInput())
			return false;
		dragStartPos = transform.position;
		POINTER_INFO ptr = Pointer(POINTER_INFO.INPUT_EVENT.PRESS, this);
		UIManager.instance.DispatchPointer(ptr);
		OnInput(ref ptr);
		ptr = Pointer(POINTER_INFO.INPUT_EVENT.TAP, this);
		UIManager.instance.DispatchPointer(ptr);
		OnInput(ref ptr);
		return true;
	}

	// Runs the input delegate, then, on the event that invokes, the value-changed delegates and methodToInvoke.
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		if (ptr.evt == whenToInvoke && m_controlIsEnabled)
		{
			Tapped();
			if (changeDelegate != null)
				changeDelegate(this);
			if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
				scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		}
	}

	protected virtual void Tapped()
	{
	}

	void DragEvent(EZDragDropEvent evt, POINTER_INFO ptr)
	{
		if (dragDropDelegate != null)
			dragDropDelegate(new EZDragDropParams(evt, this, ptr));
	}

	static void DropEvent(GameObject target, EZDragDropEvent evt, IUIObject obj, POINTER_INFO ptr)
	{
		if (target != null)
			target.SendMessage("OnEZDragDrop", new EZDragDropParams(evt, obj, ptr), SendMessageOptions.DontRequireReceiver);
	}

	// A drag of this control onto target (null: let go over nothing). Through OnInput every control hears PRESS, DRAG over the
	// target and RELEASE_OFF. A draggable one also moves with the pointer: the drag-drop events of stock EZ GUI and the project's
	// own names go to its delegate, and the target gets OnEZDragDrop by SendMessage. A drop that no one handles is cancelled.
	public bool DragTo(GameObject target)
	{
		if (!TakesInput())
			return false;
		IUIObject targetObj = target != null ? target.GetComponent(typeof(IUIObject)) as IUIObject : null;
		dragStartPos = transform.position;
		Vector3 over = target != null ? target.transform.position : dragStartPos;
		POINTER_INFO ptr = Pointer(POINTER_INFO.INPUT_EVENT.PRESS, this);
		OnInput(ref ptr);
		if (!isDraggable)
		{
			ptr = Pointer(POINTER_INFO.INPUT_EVENT.DRAG, targetObj, over);
			OnInput(ref ptr);
			ptr = Pointer(POINTER_INFO.INPUT_EVENT.RELEASE_OFF, targetObj, over);
			OnInput(ref ptr);
			return false;
		}
		dragging = true;
		cancelled = false;
		dropHandled = false;
		DropTarget = target;
		ptr = Pointer(POINTER_INFO.INPUT_EVENT.DRAG, this);
		DragEvent(EZDragDropEvent.Begin, ptr);
		DragEvent(EZDragDropEvent.START, ptr);
		DragEvent(EZDragDropEvent.DRAG_STARTED, ptr);
		if (!cancelled)
		{
			transform.position = new Vector3(over.x, over.y, transform.position.z);
			ptr = Pointer(POINTER_INFO.INPUT_EVENT.DRAG, targetObj);
			OnInput(ref ptr);
			DragEvent(EZDragDropEvent.Update, ptr);
			DragEvent(EZDragDropEvent.DRAGGING, ptr);
		}
		if (!cancelled)
		{
			ptr = Pointer(POINTER_INFO.INPUT_EVENT.RELEASE, targetObj);
			if (target != null)
			{
				DropEvent(target, EZDragDropEvent.RELEASED, this, ptr);
				DropEvent(target, EZDragDropEvent.Dropped, this, ptr);
				DropEvent(target, EZDragDropEvent.POST_DROP, this, ptr);
				DragEvent(EZDragDropEvent.DROP, ptr);
			}
			else
				DragEvent(EZDragDropEvent.STOP, ptr);
			DragEvent(EZDragDropEvent.RELEASED, ptr);
			DragEvent(EZDragDropEvent.Dropped, ptr);
			if (!dropHandled)
				CancelDrag();
		}
		DragEvent(EZDragDropEvent.DRAG_ENDED, ptr);
		ptr = Pointer(POINTER_INFO.INPUT_EVENT.RELEASE_OFF, targetObj);
		OnInput(ref ptr);
		dragging = false;
		return dropHandled;
	}

	// Ends the drag; the control goes back where the drag began.
	public void CancelDrag()
	{
		if (!dragging || cancelled)
			return;
		cancelled = true;
		POINTER_INFO ptr = Pointer(POINTER_INFO.INPUT_EVENT.RELEASE, this);
		DragEvent(EZDragDropEvent.Cancelled, ptr);
		DragEvent(EZDragDropEvent.CANCEL, ptr);
		if (UseDefaultCancelDragAnim)
			transform.position = dragStartPos;
		CancelFinished();
	}

	public void CancelFinished()
	{
		dragging = false;
		if (dragDropDelegate != null)
			dragDropDelegate(new EZDragDropParams(EZDragDropEvent.CancelDone, this, Pointer(POINTER_INFO.INPUT_EVENT.RELEASE, this)));
	}

	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		base.Copy(s);
		AutoSpriteControlBase c = s as AutoSpriteControlBase;
		if (c == null)
			return;
		data = c.data;
		text = c.text;
		spriteText = c.spriteText;
		scriptWithMethodToInvoke = c.scriptWithMethodToInvoke;
		methodToInvoke = c.methodToInvoke;
		whenToInvoke = c.whenToInvoke;
		delay = c.delay;
		isDraggable = c.isDraggable;
		m_controlIsEnabled = c.m_controlIsEnabled;
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	[SerializeField]
	protected CONTROL_STATE m_ctrlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return m_ctrlState; }
	}

	public override bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			m_ctrlState = value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED;
		}
	}

	public void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
	}

	// A button shown disabled takes no taps either.
	public override bool TakesInput()
	{
		return base.TakesInput() && m_ctrlState != CONTROL_STATE.DISABLED;
	}

	public override void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		base.Copy(s, flags);
		UIButton b = s as UIButton;
		if (b != null)
			m_ctrlState = b.m_ctrlState;
	}
}

public class UIButton3D : AutoSpriteControlBase
{
}

public class UIListButton : UIButton, IUIListObject
{
	protected UIScrollList list;

	public int Index { get; set; }
	public bool IsContainer() { return false; }
	public void SetList(UIScrollList l) { list = l; }
	public UIScrollList GetScrollList() { return list; }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "On", "Off" };
	[SerializeField]
	protected int curStateIndex;

	public int StateNum
	{
		get { return curStateIndex; }
	}

	public string StateName
	{
		get { return states[curStateIndex]; }
	}

	public void SetToggleState(int s)
	{
		curStateIndex = s;
	}

	public void SetToggleState(string stateName)
	{
		int i = System.Array.IndexOf(states, stateName);
		if (i >= 0)
			curStateIndex = i;
	}

	public void SetState(int s)
	{
		SetToggleState(s);
	}

	// The next state, wrapping round.
	public void ToggleState()
	{
		curStateIndex = (curStateIndex + 1) % Mathf.Max(1, states.Length);
	}

	protected override void Tapped()
	{
		ToggleState();
	}
}

public class UITextField : AutoSpriteControlBase
{
	public int maxLength;
	public bool password;
	public bool multiline;

	// A tap gives the field focus; its delegates hear of changes when text is typed.
	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			UIManager.instance.FocusObject = this;
	}

	// The host's `type` command: the user types text, the field takes focus and tells its value-changed delegates.
	public bool Type(string newText)
	{
		if (!TakesInput())
			return false;
		UIManager.instance.FocusObject = this;
		Text = maxLength > 0 && newText.Length > maxLength ? newText.Substring(0, maxLength) : newText;
		if (changeDelegate != null)
			changeDelegate(this);
		return true;
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	[SerializeField]
	protected float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}
