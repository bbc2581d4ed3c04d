/*
 * Builds and tracks the rows of a shop scroll list. Each AddItem overload goes through
 * CreateShopListItem, which picks a prefab from the light flag and item type, wires the row's
 * buttons to this component's press handlers and records the row in itemsInUse. The row is then
 * filled through SetInfo and handed to the UIScrollList found in Awake. ClearList and RemoveItem
 * undo both the scroll-list entry and the tracking, so rows should be added and removed only
 * through this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopScrollList : MonoBehaviour
{
	/// <summary>
	/// Taken from the same GameObject in Awake, so every other member needs Awake to have run
	/// first.
	/// </summary>
	private UIScrollList scrollList = null;
	public GameObject shopListItemPrefabNormal = null;
	public GameObject shopListItemPrefabLight = null;
	public GameObject shopBoosterListItemPrefabNormal = null;
	public GameObject shopBoosterListItemPrefabLight = null;
	public GameObject shopStarterDeckListItemPrefabNormal = null;
	public GameObject shopStarterDeckListItemPrefabLight = null;
		
	/// <summary>
	/// Every row made by CreateShopListItem, kept so that ClearList can destroy them after the
	/// scroll list lets go of them.
	/// </summary>
	List<ShopListItem> itemsInUse = new List<ShopListItem>();
	
	void Awake()
	{
		scrollList = GetComponent<UIScrollList>();
		// On iPhone 5 screens the viewable area is enlarged and the list is moved down to fit the
		// taller display.
		if(MainSupport.IsIphone5)
		{
			Debug.Log("iphone5");
			scrollList.viewableArea = new Vector2(26.66667f, 40.9f);
			scrollList.transform.position = new Vector3(0,-7,0);
		}
	}
	
	public void AddItem(string title, string subtitle, string rightSide,
		SpriteRoot image, int diamondCount, int goldCount, ShopClickCallback callback, object data, GarbeRio.GameEngine.Card card, bool prefabLight = false, int itemType = 0)
	{
		// The row is created and registered before SetInfo fills it, and only then added to the
		// scroll list.
		ShopListItem item = CreateShopListItem(title, subtitle, rightSide, callback, data, prefabLight, itemType);
		item.SetInfo(title, subtitle, rightSide, image, diamondCount, goldCount, callback, data, card);
		
		scrollList.AddItem(item.gameObject);
	}

	/// <summary>
	/// Same as the SpriteRoot overload, but takes a GameObject as the image.
	/// </summary>
	public void AddItem(string title, string subtitle, string rightSide,
		GameObject image, int diamondCount, int goldCount, ShopClickCallback callback, object data, GarbeRio.GameEngine.Card card, bool prefabLight = false, int itemType = 0)
	{
		ShopListItem item = CreateShopListItem(title, subtitle, rightSide, callback, data, prefabLight, itemType);
		item.SetInfo(title, subtitle, rightSide, image, diamondCount, goldCount, callback, data, card);
		
		scrollList.AddItem(item.gameObject);
	}
	
	/// <summary>
	/// Takes a description title and text as well, and passes them to SetInfo.
	/// </summary>
	public void AddItem(string title, string subtitle, string rightSide, 
		string descriptionTitle, string description, SpriteRoot image, int diamondCount, int goldCount, ShopClickCallback callback, object data, GarbeRio.GameEngine.Card card, bool prefabLight, int itemType)
	{
		ShopListItem item = CreateShopListItem(title, subtitle, rightSide, callback, data, prefabLight, itemType);
		item.SetInfo(title, subtitle, rightSide, descriptionTitle, description, image, diamondCount, goldCount, callback, data, card);
		
		scrollList.AddItem(item.gameObject);
	}
	
	/// <summary>
	/// The scroll list removes rows by their IUIListObject component, so that component is looked
	/// up on the row's GameObject.
	/// </summary>
	public void RemoveItem(ShopListItem item, bool destroy = true)
	{
		itemsInUse.Remove(item);
		scrollList.RemoveItem(
			item.gameObject.GetComponent(typeof(IUIListObject)) as IUIListObject
			, destroy);
	}
	
	public void ClearList()
	{
		// The scroll list is cleared with false and the rows are destroyed here instead, each
		// after a one-second delay.
		scrollList.ClearList(false);
		foreach(ShopListItem item in itemsInUse)
		{
			Destroy(item.gameObject, 1);
		}
		
		itemsInUse.Clear();
	}
	
	private ShopListItem CreateShopListItem(string title, string subtitle, string rightSide, ShopClickCallback callback, object data, bool prefabLight, int itemType)
	{
		ShopListItem item = null;
		// The light flag picks the prefab set, and itemType picks the row kind within it: 0 plain,
		// 1 booster, 2 starter deck.
		if(prefabLight == false)
		{
			if(itemType == 0)
			{
				item = (Instantiate(shopListItemPrefabNormal) as GameObject).GetComponent<ShopListItem>();
			}
			else if(itemType == 1)
			{
				item = (Instantiate(shopBoosterListItemPrefabNormal) as GameObject).GetComponent<ShopListItem>();
			}
			else if(itemType == 2)
			{
				item = (Instantiate(shopStarterDeckListItemPrefabNormal) as GameObject).GetComponent<ShopListItem>();
			}
		}
		else if(prefabLight == true)
		{
			if(itemType == 0)
			{
				item = (Instantiate(shopListItemPrefabLight) as GameObject).GetComponent<ShopListItem>();
			}
			else if(itemType == 1)
			{
				item = (Instantiate(shopBoosterListItemPrefabLight) as GameObject).GetComponent<ShopListItem>();
			}
			else if(itemType == 2)
			{
				item = (Instantiate(shopStarterDeckListItemPrefabLight) as GameObject).GetComponent<ShopListItem>();
			}
		}
		
		// Type 0 rows wire their first child UIButton; type 1 wires both named buttons to the
		// primary handler.
		if(itemType != 2 && itemType != 1)
		{
			item.GetComponentInChildren<UIButton>().AddValueChangedDelegate(this.ListItemPressed);
		}
		else if(itemType == 1)
		{
			item.transform.FindChild("Button")
				.GetComponent<UIButton>().AddValueChangedDelegate(this.ListItemPressed);
			item.transform.FindChild("ButtonBuyBooster")
				.GetComponent<UIButton>().AddValueChangedDelegate(this.ListItemPressed);
		}
		else
		{
			// On starter-deck rows, "Button" and "ButtonBuyDeck" go to the secondary handler and
			// "ButtonShowDeck" goes to the primary one.
			item.transform.FindChild("Button")
				.GetComponent<UIButton>().AddValueChangedDelegate(this.ListItemPressedSecondary);
			item.transform.FindChild("ButtonShowDeck")
				.GetComponent<UIButton>().AddValueChangedDelegate(this.ListItemPressed);
			item.transform.FindChild("ButtonBuyDeck")
				.GetComponent<UIButton>().AddValueChangedDelegate(this.ListItemPressedSecondary);
		}
		
		itemsInUse.Add(item);
		
		return item;
	}
	
	public void ListItemPressed(IUIObject uiObject)
	{
		// Finds the row from the button's Container, so the ShopListItem must sit on the
		// container's GameObject.
		ShopListItem item = uiObject.Container.gameObject.GetComponent<ShopListItem>();
		item.Pressed();
	}
	
	public void ListItemPressedSecondary(IUIObject uiObject)
	{
		ShopListItem item = uiObject.Container.gameObject.GetComponent<ShopListItem>();
		item.PressedSecondary();
	}
	
	public Vector2 ViewableArea
	{
		get
		{
			return scrollList.viewableArea;
		}
		
		// After a resize the list is nudged by a tiny scroll and its sizes are recomputed, then
		// nudged again shortly after through HACK.
		set
		{
			scrollList.viewableArea = value;
			scrollList.ScrollWheel(0.01f);
			scrollList.SetupCameraAndSizes();
			// Invoke looks HACK up by its name as a string, so renaming that method breaks this
			// call without a compile error.
			Invoke("HACK", .001f);
		}
	}
	
	private void HACK()
	{
		scrollList.ScrollWheel(0.01f);
	}
	
	/// <summary>
	/// Returns the live list rather than a copy, so any change a caller makes also changes what
	/// ClearList destroys.
	/// </summary>
	public List<ShopListItem> ItemsInUse
	{
		get { return itemsInUse; }
	}
	
	public UIScrollList ScrollList
	{
		get { return scrollList; }
	}
}
