// Stand-in for EZ GUI's input types: pointer info, drag-drop parameters, the control interfaces and delegates.
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZDragDropDelegate(EZDragDropParams parms);

// Stock EZ GUI values and the ones this project's code names.
public enum EZDragDropEvent
{
	Begin,
	Update,
	Dragged,
	Dropped,
	Cancelled,
	CancelDone,
	DragEnter,
	DragExit,
	START,
	STOP,
	DROP,
	POST_DROP,
	CANCEL,
	DRAG_STARTED,
	DRAGGING,
	DRAG_ENDED,
	RELEASED
}

public enum ControlCopyFlags
{
	All,
	Appearance,
	Invocation,
	State,
	Text,
	Data,
	Settings
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG
	}

	public INPUT_EVENT evt;
	public int id;
	public bool active;
	public Vector3 devicePos;
	public Vector3 origPos;
	public Vector3 inputDelta;
	public IUIObject targetObj;
	public Ray ray;
	public Camera camera;
}

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;
	public POINTER_INFO ptr;

	public EZDragDropParams(EZDragDropEvent e, IUIObject obj, POINTER_INFO p)
	{
		evt = e;
		dragObj = obj;
		ptr = p;
	}
}

public struct Rect3D
{
	public Vector3 topLeft;
	public Vector3 bottomRight;

	public Rect3D(Vector3 tl, Vector3 br)
	{
		topLeft = tl;
		bottomRight = br;
	}
}

public interface IEZDragDrop
{
	object Data { get; set; }
	bool IsDraggable { get; set; }
	bool IsDragging { get; }
	bool DropHandled { get; set; }
	GameObject DropTarget { get; set; }
	void CancelDrag();
	void SetDragDropDelegate(EZDragDropDelegate del);
	void AddDragDropDelegate(EZDragDropDelegate del);
	void RemoveDragDropDelegate(EZDragDropDelegate del);
}

public interface IUIContainer
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IUIObject : IEZDragDrop
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }
	bool controlIsEnabled { get; set; }
	IUIContainer Container { get; set; }
	void OnInput(ref POINTER_INFO ptr);
	void SetInputDelegate(EZInputDelegate del);
	void AddInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
	void SetValueChangedDelegate(EZValueChangedDelegate del);
	void AddValueChangedDelegate(EZValueChangedDelegate del);
	void RemoveValueChangedDelegate(EZValueChangedDelegate del);
}

public interface IUIListObject : IUIObject
{
	int Index { get; set; }
	string Text { get; set; }
	bool IsContainer();
	void SetList(UIScrollList list);
	UIScrollList GetScrollList();
}
