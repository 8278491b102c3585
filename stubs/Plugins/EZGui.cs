// Stand-in for the EZ GUI toolkit (sprites, text, controls): holds the state the game sets and reads back; no drawing or input pipeline.
using UnityEngine;

/// <summary>
/// Keeps EZ GUI state as plain fields: SetSize, Hide, the SetState overrides and UITextField only
/// store values, and animation, placement and input methods are empty.
/// </summary>
public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IEZDragDrop { }

public interface IUIListObject : IUIObject { }

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }
	public INPUT_EVENT evt;
}

[System.Flags]
public enum ControlCopyFlags { Settings = 1, All = 0xFF }

public class UIManager
{
	public enum RAY_ACTIVE_STATE { None, Momentary, Repeat }
	public static readonly UIManager instance = new UIManager();
	public RAY_ACTIVE_STATE RayActive;
}

public class EZScreenPlacement : MonoBehaviour
{
	public class RectRelativeTo { public Rect relativeRectangle; }
	public RectRelativeTo rectRelativeTo = new RectRelativeTo();
	public void PositionOnScreen() { }
}

public class SpriteRoot : MonoBehaviour
{
	public float width, height;
	bool hidden;
	public void SetSize(float width, float height) { this.width = width; this.height = height; }
	public virtual void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }
	public virtual void Copy(SpriteRoot s) { }
}

public class AutoSpriteBase : SpriteRoot
{
	public void PlayAnim(int index) { }
	public void StopAnim() { }
	public virtual void SetState(int index) { }
}

public class PackedSprite : AutoSpriteBase { }

public class AutoSpriteControlBase : AutoSpriteBase
{
	protected bool deleted, m_controlIsEnabled = true;
	public virtual bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }
	public virtual void OnInput(ref POINTER_INFO ptr) { }
	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags) { }
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	public bool repeat;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;
	public CONTROL_STATE controlState { get; private set; }
	public override void SetState(int index) { controlState = (CONTROL_STATE)index; }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public int StateNum { get; private set; }
	public void SetToggleState(int s) { StateNum = s; }
	public override void SetState(int index) { StateNum = index; }
}

public class UIRadioBtn : AutoSpriteControlBase
{
	public bool Value { get; set; }
}

public class UISlider : AutoSpriteControlBase
{
	public float Value { get; set; }
}

public class UITextField : AutoSpriteControlBase
{
	public string text = "";
	public string Text { get { return text; } set { text = value; } }
	public void Clear() { text = ""; }
}

public class SpriteText : MonoBehaviour
{
	string text = "";
	public string Text
	{
		get { return text; }
		set
		{
			// Unlike EZ GUI, which displays the text, this setter stores it and prints each change
			// made while active.
			if (value != text && gameObject.active) Runtime.Print("text " + gameObject.name + ": " + value);
			text = value;
		}
	}
	public void SetCharacterSize(float size) { }
}
