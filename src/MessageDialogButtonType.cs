/// <summary>
/// Button kinds for a message dialog, numbered from 0: Ok, Cancel, Yes, No.
/// </summary>
public enum MessageDialogButtonType
{
	Ok,
	Cancel,
	Yes,
	No
}
