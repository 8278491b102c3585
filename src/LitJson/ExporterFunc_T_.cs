/*
 * Typed callback that writes a value of T through a JsonWriter.
 */
namespace LitJson
{
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
