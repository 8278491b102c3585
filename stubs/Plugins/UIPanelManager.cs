// Stand-in for EZ GUI's panel manager: steps through its child panels in index order; no transitions.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int index;
}

public class UIPanelManager : MonoBehaviour
{
	public UIPanel CurrentPanel { get; private set; }

	List<UIPanel> Panels()
	{
		List<UIPanel> list = new List<UIPanel>();
		foreach (UIPanel p in GetComponentsInChildren(typeof(UIPanel), true)) list.Add(p);
		list.Sort((a, b) => a.index.CompareTo(b.index));
		return list;
	}

	/// <summary>A scene without a panel of that index gets one, as a child.</summary>
	public void BringIn(int panelIndex)
	{
		CurrentPanel = Panels().Find(p => p.index == panelIndex);
		if (CurrentPanel != null) return;
		GameObject go = new GameObject("Panel" + panelIndex);
		go.transform.parent = transform;
		CurrentPanel = (UIPanel)go.AddComponent(typeof(UIPanel));
		CurrentPanel.index = panelIndex;
	}

	public void BringInImmediate(int panelIndex) { BringIn(panelIndex); }

	public bool MoveForward() { return Move(1); }

	public bool MoveBack() { return Move(-1); }

	/// <summary>Returns false when it cannot move or when the panel reached is the last in that direction.</summary>
	bool Move(int step)
	{
		List<UIPanel> list = Panels();
		int i = list.IndexOf(CurrentPanel) + step;
		if (i < 0 || i >= list.Count) return false;
		CurrentPanel = list[i];
		i += step;
		return i >= 0 && i < list.Count;
	}
}
