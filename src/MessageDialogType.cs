/// <summary>
/// Message dialog layouts; numbering starts at 1, so Ok is 1 and None is 4.
/// </summary>
public enum MessageDialogType
{
	Ok = 1,
	OkCancel,
	YesNo,
	None
}
