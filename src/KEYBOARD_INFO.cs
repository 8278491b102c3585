/*
 * Settings for an on-screen keyboard: its type, input flags and an integer insert value.
 */
using UnityEngine;

public struct KEYBOARD_INFO
{
	public iPhoneKeyboardType type;

	public bool autoCorrect;

	public bool multiline;

	public bool secure;

	public bool alert;

	public bool hideInput;

	public int insert;
}
