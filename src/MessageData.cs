/*
 * Holds one message with an id, title, body, read flag and serial number, as settable fields with
 * no logic. IsRead starts false; SerialNumber is an int kept apart from the long MessageId, and
 * nothing here links them.
 */
using UnityEngine;

public class MessageData 
{
	#region Private Variables
	
	private long _messageId;
	private string _title;
	private string _message;
	private bool _isRead;
	private int _serialNumber;
	#endregion
	
	#region Properties
	public long MessageId
	{
		get { return this._messageId; }
		set { this._messageId = value; }
	}
	
	public string Title
	{
		get { return this._title; }
		set { this._title = value; }
	}
	
	public string Message
	{
		get { return this._message; }
		set { this._message = value; }
	}
	
	public bool IsRead
	{
		get { return this._isRead; }
		set { this._isRead = value; }
	}
	
	public int SerialNumber
	{
		get { return this._serialNumber; }
		set { this._serialNumber = value; }
	}
	#endregion
}
