using System;

namespace core.serialization{
	/// <summary>
	/// Save and load both go through a SerializeTable, with one method for each direction.
	/// </summary>
	public interface Serializable {
		/*
		 * Serialize for save
		 */
		void Serialize(SerializeTable table);

		/*
		 * Deserialize for load
		 */
		void Deserialize(SerializeTable table);
	}

}
