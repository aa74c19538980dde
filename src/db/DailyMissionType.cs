/*
 * Daily mission kinds valued 0 to 3 in order; Daily_Hall holds 3.
 */
using System;

namespace db
{
	[Flags]
	public enum DailyMissionType
	{
		Daily_Easy,
		Daily_Normal,
		Daily_Hard,
		Daily_Hall
	}
}
