/*
 * Shows a modal alert with a title, a message and one of four button layouts, and reports which
 * button closed it. BringInAlertScreen activates the screen and sets the text, buttons and font
 * size. Each button handler builds event args holding its button type and the current Context,
 * then calls DissmissAlertScreen. DissmissAlertScreen hides the screen, raises
 * MessageDialogDismissed and clears the args. A direct dismissal with no button click sends fresh
 * args with the default button type and no context.
 */
using UnityEngine;

public class GameMessageController : MonoBehaviour {

    public SpriteText Title;

    public SpriteText Message;

    public GameObject OkButton;

    public GameObject CancelButton;

    public GameObject YesButton;

    public GameObject NoButton;
    
    public GameObject AlertScreen;

    public event MessageDialogDismissedDelegate MessageDialogDismissed;

    private MessageDialogEventArgs _messageDialogEventArgs;

    /// <summary>
    /// Caller-supplied tag copied into the args when a button is clicked, so listeners can tell
    /// which prompt was answered.
    /// </summary>
    private string _context;
    
    
    
    public string Context{get{return _context;} set{ _context = value;}}
    
    void Start () {
        // Hidden at startup so the alert appears only through BringInAlertScreen.
        AlertScreen.SetActiveRecursively(false);
    }
    
    void Update () {
    
    }
    
    /// <summary>
    /// Public, so it can be called without a click; the args are then null and a new default
    /// instance is sent. Clearing the args after raising keeps a later direct dismissal from
    /// reusing an earlier button choice.
    /// </summary>
    public void DissmissAlertScreen()
    {
        if(_messageDialogEventArgs == null)
        {
            _messageDialogEventArgs = new MessageDialogEventArgs();
        }
        
        AlertScreen.SetActiveRecursively(false);
        OnMessageDialogDismissed(_messageDialogEventArgs);
        _messageDialogEventArgs = null;
    }
    
    public void BringInAlertScreen(string title, string message, MessageDialogType dialogType = MessageDialogType.Ok)
    {
        AlertScreen.SetActiveRecursively(true);
        Message.Text = message;
        Title.Text = title;
        SetDialogType(dialogType);
        // The font size is reset on every show, so a size set through SetMessageFontSize for one
        // alert does not carry over to the next.
        SetMessageFontSize(7.352905f); // This is the initial message size setting got from inspector
    }
    
    public void SetMessageFontSize(float fontSize)
    {
        Message.SetCharacterSize(fontSize);
    }
    
    /// <summary>
    /// All four buttons are hidden first so only the chosen layout's buttons remain visible. The
    /// None case relies on this and hides them again.
    /// </summary>
    private void SetDialogType(MessageDialogType dialogType)
    {
        //Disable all the buttons first
        OkButton.SetActiveRecursively(false);
        CancelButton.SetActiveRecursively(false);
        YesButton.SetActiveRecursively(false);
        NoButton.SetActiveRecursively(false);
        
        switch(dialogType)
        {
            case MessageDialogType.Ok:
                //Make only the Ok Button visible and position it center or below the message
                OkButton.SetActiveRecursively(true);
                // The single Ok button sits near the horizontal centre of the dialog, at x -2.
                OkButton.transform.localPosition = new Vector3(-2f, -16f, -5);
                break;

            case MessageDialogType.OkCancel:
                //Make both button visible
                OkButton.SetActiveRecursively(true);
                CancelButton.SetActiveRecursively(true);

                //Position the buttons below the message
                OkButton.transform.localPosition = new Vector3(24f, -16f, -5);
                CancelButton.transform.localPosition = new Vector3(-24f, -16f, -5);

                break;

            case MessageDialogType.YesNo:
                //Make both button visible
                YesButton.SetActiveRecursively(true);
                NoButton.SetActiveRecursively(true);

                //Position the buttons below the message
                YesButton.transform.localPosition = new Vector3(-24f, -16f, -5);
                NoButton.transform.localPosition = new Vector3(24f, -16f, -5);

                break;
            
            //This is no OK/CANCEL button
            case MessageDialogType.None:
                //Disable all the buttons
                OkButton.SetActiveRecursively(false);
                CancelButton.SetActiveRecursively(false);
                YesButton.SetActiveRecursively(false);
                NoButton.SetActiveRecursively(false);
                    
                break;
        }
    }

    /// <summary>
    /// Each click handler records its button and Context, then reuses DissmissAlertScreen for
    /// hiding and raising the event.
    /// </summary>
    private void OnClickOkButton()
    {
        _messageDialogEventArgs = new MessageDialogEventArgs();
        _messageDialogEventArgs.SelectedButtonType = MessageDialogButtonType.Ok;
        _messageDialogEventArgs.Context = _context;
        
        DissmissAlertScreen();
    }
    
    private void OnClickCancelButton()
    {
        _messageDialogEventArgs = new MessageDialogEventArgs();
        _messageDialogEventArgs.SelectedButtonType = MessageDialogButtonType.Cancel;
        _messageDialogEventArgs.Context = _context;
        
        DissmissAlertScreen();
    }

    private void OnClickNoButton()
    {
        _messageDialogEventArgs = new MessageDialogEventArgs();
        _messageDialogEventArgs.SelectedButtonType = MessageDialogButtonType.No;
        _messageDialogEventArgs.Context = _context;
        
        DissmissAlertScreen();
    }
    
    private void OnClickYesButton()
    {
        _messageDialogEventArgs = new MessageDialogEventArgs();
        _messageDialogEventArgs.SelectedButtonType = MessageDialogButtonType.Yes;
        _messageDialogEventArgs.Context = _context;
        
        DissmissAlertScreen();
    }
    
    /// <summary>
    /// Raised only when a listener is attached.
    /// </summary>
    protected void OnMessageDialogDismissed(MessageDialogEventArgs messageEventArgs)
    {
        if(MessageDialogDismissed != null)
        {
            MessageDialogDismissed(this, messageEventArgs);
        }
    }
}
