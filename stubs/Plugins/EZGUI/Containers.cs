// Stand-in for EZ GUI's UIScrollList, UIListItemContainer, UIPanel, UIPanelManager and UIManager (input lock, focus, pointer listeners).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps list items in order under a mover child and stacks them downward by itemSpacing; the panel
/// manager shows one named child at a time, and the UI manager counts input locks and passes
/// pointer events to its listeners.
/// </summary>
public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	public float itemSpacing = 1f;
	public bool controlIsEnabled = true;
	protected List<IUIListObject> items = new List<IUIListObject>();
	protected float scrollPos;

	public int Count
	{
		get { return items.Count; }
	}

	public float ScrollPosition
	{
		get { return scrollPos; }
		set { scrollPos = Mathf.Clamp01(value); }
	}

	public IUIListObject GetItem(int index)
	{
		return index >= 0 && index < items.Count ? items[index] : null;
	}

	// A GameObject without a list item script gets a UIListItemContainer, so that it can be held.
	public IUIListObject AddItem(GameObject go)
	{
		IUIListObject item = go.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (item == null)
			item = go.AddComponent<UIListItemContainer>();
		InsertItem(item, items.Count, false);
		return item;
	}

	public void AddItem(IUIListObject item)
	{
		InsertItem(item, items.Count, false);
	}

	/// <summary>
	/// doEasing is ignored, so items jump to their places at once, where EZ GUI can ease them into
	/// place.
	/// </summary>
	public void InsertItem(IUIListObject item, int position, bool doEasing)
	{
		position = Mathf.Clamp(position, 0, items.Count);
		items.Insert(position, item);
		item.SetList(this);
		item.transform.parent = Mover();
		item.gameObject.SetActive(true);
		if (item.IsContainer())
			((UIListItemContainer)item).ScanChildren();
		RepositionItems();
	}

	public void RemoveItem(int index, bool destroy, bool doEasing)
	{
		IUIListObject item = GetItem(index);
		if (item == null)
			return;
		items.RemoveAt(index);
		item.SetList(null);
		if (destroy)
			Destroy(item.gameObject);
		else
		{
			// Out of the list, out of sight, until put back.
			item.transform.parent = null;
			item.gameObject.SetActive(false);
		}
		RepositionItems();
	}

	public void RemoveItem(int index, bool destroy)
	{
		RemoveItem(index, destroy, false);
	}

	public void RemoveItem(IUIListObject item, bool destroy)
	{
		RemoveItem(items.IndexOf(item), destroy, false);
	}

	public void ClearList(bool destroy)
	{
		while (items.Count > 0)
			RemoveItem(items.Count - 1, destroy, false);
		scrollPos = 0;
	}

	// EZ GUI keeps the items under the list's first child, the mover that scrolls them; the game walks them there.
	Transform Mover()
	{
		Transform mover = transform.FindChild("Mover");
		if (mover == null)
		{
			mover = new GameObject("Mover").transform;
			mover.parent = transform;
			foreach (Transform child in transform)
				if (child != mover)
				{
					child.parent = null;	// after the mover
					child.parent = transform;
				}
		}
		return mover;
	}

	// Items top to bottom in list order, each knowing its index.
	public void RepositionItems()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Index = i;
			Vector3 p = items[i].transform.localPosition;
			items[i].transform.localPosition = new Vector3(0, -i * itemSpacing, p.z);
		}
	}

	public void ScrollWheel(float amount)
	{
		ScrollPosition = scrollPos - amount;
	}

	/// <summary>
	/// In this stub the body is empty, while EZ GUI's version works out the list's clipping and
	/// sizes from its camera and viewable area.
	/// </summary>
	public void SetupCameraAndSizes()
	{
	}
}

public class UIListItemContainer : MonoBehaviour, IUIListObject, IUIContainer
{
	public object data;
	public string text = "";
	protected UIScrollList list;
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	protected EZDragDropDelegate dragDropDelegate;

	public int Index { get; set; }
	public object Data { get { return data; } set { data = value; } }
	public string Text { get { return text; } set { text = value; } }
	public bool controlIsEnabled { get; set; } = true;
	public IUIContainer Container { get; set; }
	public Rect3D ClippingRect { get; set; }
	public bool IsDraggable { get; set; }
	public bool IsDragging { get { return false; } }
	public bool DropHandled { get; set; }
	public GameObject DropTarget { get; set; }

	public bool IsContainer() { return true; }
	public void SetList(UIScrollList l) { list = l; }
	public UIScrollList GetScrollList() { return list; }
	public void CancelDrag() { }

	// The controls below this item learn that it holds them.
	public void ScanChildren()
	{
		foreach (AutoSpriteControlBase c in GetComponentsInChildren<AutoSpriteControlBase>())
			c.Container = this;
	}

	public void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
	public void RemoveInputDelegate(EZInputDelegate del) { inputDelegate -= del; }
	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate -= del; }
	public void SetDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate = del; }
	public void AddDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate += del; }
	public void RemoveDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate -= del; }
}

public class UIPanel : MonoBehaviour
{
	public void BringIn()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void Dismiss()
	{
		gameObject.SetActiveRecursively(false);
	}
}

// Its panels are its children: bringing one in shows it and hides the others.
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		Forwards,
		Backwards,
		Auto
	}

	protected GameObject current;

	public GameObject CurrentPanel
	{
		get { return current; }
	}

	/// <summary>
	/// The direction is ignored and the panels switch at once, where EZ GUI's panel manager plays
	/// the panels' transitions in that direction.
	/// </summary>
	public void BringIn(string panelName, MENU_DIRECTION dir)
	{
		current = null;
		foreach (Transform child in transform)
		{
			bool show = child.name == panelName;
			child.gameObject.SetActiveRecursively(show);
			if (show)
				current = child.gameObject;
		}
		if (current == null)
			Debug.LogWarning("UIPanelManager " + name + ": no panel named " + panelName);
	}

	public void BringIn(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Forwards);
	}

	public void BringInImmediate(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Forwards);
	}

	public void Dismiss(MENU_DIRECTION dir)
	{
		if (current != null)
			current.SetActiveRecursively(false);
		current = null;
	}

	public void Dismiss()
	{
		Dismiss(MENU_DIRECTION.Forwards);
	}
}

// Made on first use in a scene, as the scene's UIManager object.
public class UIManager : MonoBehaviour
{
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);

	static UIManager s_instance;
	protected int lockCount;
	protected PointerInfoDelegate pointerListeners;

	public IUIObject FocusObject { get; set; }

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
				s_instance = (UIManager)FindObjectOfType(typeof(UIManager));
			if (s_instance == null)
				s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	// Locks nest: each LockInput needs its UnlockInput; UnlockInput(true) lifts them all.
	public bool blockInput
	{
		get { return lockCount > 0; }
		set { lockCount = value ? Mathf.Max(lockCount, 1) : 0; }
	}

	public void LockInput()
	{
		lockCount++;
	}

	public void UnlockInput(bool all)
	{
		lockCount = all ? 0 : Mathf.Max(0, lockCount - 1);
	}

	public void UnlockInput()
	{
		UnlockInput(false);
	}

	public void AddMouseTouchPtrListener(PointerInfoDelegate del) { pointerListeners += del; }
	public void RemoveMouseTouchPtrListener(PointerInfoDelegate del) { pointerListeners -= del; }

	// Every pointer event goes to the listeners first.
	public void DispatchPointer(POINTER_INFO ptr)
	{
		if (pointerListeners != null)
			pointerListeners(ptr);
	}
}
