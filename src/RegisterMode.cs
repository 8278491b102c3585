/// <summary>
/// Registration modes numbered from 1: Add is 1 and Edit is 2.
/// </summary>
public enum RegisterMode
{
	Add = 1,
	Edit
}
