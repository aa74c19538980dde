/*
 * Ids valued 0 to 8 in order; Starter_Stage_40 follows 07, so it holds 8.
 */
using System;

namespace db
{
	[Flags]
	public enum TutorialID
	{
		Start_Lobby,
		Starter_Stage_01,
		Starter_Stage_02,
		Starter_Stage_03,
		Starter_Stage_04,
		Starter_Stage_05,
		Starter_Stage_06,
		Starter_Stage_07,
		Starter_Stage_40
	}
}
