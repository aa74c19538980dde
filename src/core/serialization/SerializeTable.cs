using System;

namespace core.serialization{
	/// <summary>
	/// What a Serializable writes itself into on save and reads itself from on load. Nothing in the
	/// project implements Serializable, so no member is called on it.
	/// </summary>
	public class SerializeTable {
	}

}
