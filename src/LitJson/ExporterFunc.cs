/*
 * Delegates writing an object to a JsonWriter: public generic, internal untyped.
 */
namespace LitJson {
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	delegate void ExporterFunc (object obj, JsonWriter writer);
}
