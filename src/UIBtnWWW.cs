/*
 * A button that opens its URL in the system browser when the configured pointer event arrives. The
 * open runs after the button's delay and is skipped when the internet is unreachable. Copy carries
 * the URL along when the Settings flag is given.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/Weblink Button")]
public class UIBtnWWW : UIButton
{
    public string URL;

	public override void OnInput(ref POINTER_INFO ptr)
	{
        if (deleted) return;
        base.OnInput(ref ptr);
        // Base input handling always runs first; a disabled or hidden control then opens no link.
        if(!m_controlIsEnabled || IsHidden()) return;
        if (ptr.evt == whenToInvoke)
        {
            // Called by name after the delay, so the reachability check runs when DoURL fires, not
            // at the time of input.
            Invoke("DoURL", delay);
        }
    }
    protected void DoURL()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL(URL);
        }
    }
    #region Control Functions.
    public override void Copy(SpriteRoot s) { Copy(s, ControlCopyFlags.All); }
    public override void Copy(SpriteRoot s, ControlCopyFlags flags)
    {
        base.Copy(s, flags);

        // A source of another type copies only the base button settings.
        if (!(s is UIBtnWWW)) return;

        UIBtnWWW src = (UIBtnWWW)s;

        if ((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings)
        { 
            URL = src.URL;
        }
    }
    #endregion

	static public UIBtnWWW Create(string name, Vector3 pos) { return new GameObject(name) { transform = { position = pos } }.AddComponent(typeof(UIBtnWWW)) as UIBtnWWW; }
	static public UIBtnWWW Create(string name, Vector3 pos, Quaternion rotation) { return new GameObject(name) {transform={ position = pos, rotation=rotation } }.AddComponent (typeof(UIBtnWWW)) as UIBtnWWW; }
}
