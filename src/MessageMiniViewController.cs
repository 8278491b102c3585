// PLACEHOLDER
public class MessageMiniViewController : UnityEngine.MonoBehaviour { public void HideMessageView(){} public event MessageButtonSelectedDelegate MessageButtonSelected; public void SetMessagesMenuItemVisibility(){} public void ShowMessageViewForScreen(ScreenItem s){} }
