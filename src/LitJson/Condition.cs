/*
 * Internal LitJson conditions naming a position: in array, in object, property or value.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
