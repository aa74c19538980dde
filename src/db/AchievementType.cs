/*
 * Achievement kinds valued 0 to 4 in order; ALL_Achievement holds 4.
 */
using System;

namespace db
{
	[Flags]
	public enum AchievementType
	{
		Stage_Clear,
		Tile_Back,
		Tile_Reset,
		Hint_Use,
		ALL_Achievement
	}
}
