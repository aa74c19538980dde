/*
 * Stage groups: Stage_Group_11 comes first and holds 0, so Stage_Group_1 through 10 hold 1 to 10.
 */
using System;

namespace db
{
	[Flags]
	public enum GroupType
	{
		Stage_Group_11,
		Stage_Group_1,
		Stage_Group_2,
		Stage_Group_3,
		Stage_Group_4,
		Stage_Group_5,
		Stage_Group_6,
		Stage_Group_7,
		Stage_Group_8,
		Stage_Group_9,
		Stage_Group_10
	}
}
