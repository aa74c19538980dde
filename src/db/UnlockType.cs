/*
 * Unlock kinds: None is 0, Stage_Star is 1, Stage_Group is 2.
 */
using System;

namespace db
{
	[Flags]
	public enum UnlockType
	{
		None,
		Stage_Star,
		Stage_Group
	}
}
