/*
 * Parameterless delegate that returns an IJsonWrapper whenever it is invoked.
 */
namespace LitJson
{
	public delegate IJsonWrapper WrapperFactory ();
}
