/*
 * Delegates converting input to another value: public generic, internal untyped.
 */
namespace LitJson {
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
	delegate object ImporterFunc (object input);
}
