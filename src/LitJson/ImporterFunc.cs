/*
 * Internal untyped callback that converts one input object into another object.
 */
namespace LitJson
{
	internal delegate object ImporterFunc(object input);
}
