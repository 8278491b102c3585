/*
 * Carries the dialog button that closed a GameMessageController alert, along with the caller's
 * Context string.
 */
using UnityEngine;

public class MessageDialogEventArgs : System.EventArgs
{
    private MessageDialogButtonType _messageDialogButtonType;
    private string _context;

    public MessageDialogButtonType SelectedButtonType{get{return _messageDialogButtonType;} set{_messageDialogButtonType = value;}}
    public string Context{get{return _context;} set{_context = value;}}
}
