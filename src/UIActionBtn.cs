/*
 * A button that sets UIManager's ray state before the usual button input handling. When repeat is
 * set, the ray repeats while the control is active; otherwise it becomes momentary on the invoking
 * event. The Create helpers make a named GameObject at a position and add this component.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
	public override void OnInput (ref POINTER_INFO ptr)
	{
		if (deleted) return;
		// A disabled or hidden control goes straight to the base handling and leaves the ray state
		// untouched.
		if (!m_controlIsEnabled || IsHidden())
		{
			base.OnInput(ref ptr);
			return;
		}
		if (repeat) UIManager.instance.RayActive = controlState==CONTROL_STATE.ACTIVE ? UIManager.RAY_ACTIVE_STATE.Repeat : UIManager.RAY_ACTIVE_STATE.None;
		else if (ptr.evt==whenToInvoke) UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
		base.OnInput(ref ptr);
	}
	
	static public UIActionBtn Create(string name, Vector3 pos) { return new GameObject(name) { transform = { position = pos } }.AddComponent(typeof(UIActionBtn)) as UIActionBtn; }
	static public UIActionBtn Create(string name, Vector3 pos, Quaternion rotation) { return new GameObject(name) { transform = { position = pos, rotation = rotation } }.AddComponent(typeof(UIActionBtn)) as UIActionBtn; }
}
