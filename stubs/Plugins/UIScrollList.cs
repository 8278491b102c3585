// Stand-in for EZ GUI's scroll list and list item: keeps the items and the selection; no scrolling or drawing.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	GameObject IUIObject.gameObject { get { return gameObject; } }
	Transform IUIObject.transform { get { return transform; } }
}

public class UIScrollList : MonoBehaviour
{
	public UISlider slider;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;
	readonly List<IUIListObject> items = new List<IUIListObject>();

	public IUIListObject SelectedItem { get; private set; }

	public IUIListObject CreateItem(GameObject prefab)
	{
		AddItem((GameObject)Instantiate(prefab));
		return items[items.Count - 1];
	}

	public void AddItem(GameObject itemGO)
	{
		items.Add((IUIListObject)(itemGO.GetComponent(typeof(UIListItemContainer)) ?? itemGO.AddComponent(typeof(UIListItemContainer))));
		itemGO.transform.parent = transform;
		itemGO.SetActiveRecursively(true);
	}

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items)
		{
			if (destroy) Destroy(item.gameObject);
			else item.gameObject.SetActiveRecursively(false);
		}
		items.Clear();
		SelectedItem = null;
	}

	/// <summary>What a tap on the row at index does: select it, then invoke the list's method.</summary>
	public void SelectItem(int index)
	{
		SelectedItem = items[index];
		if (scriptWithMethodToInvoke != null) scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
	}

	public void DisableMover() { }

	public void ScrollListTo(float pos) { }
}
