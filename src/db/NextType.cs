/*
 * Step kinds valued 0 to 7 in order, with Next as zero.
 */
using System;

namespace db
{
	[Flags]
	public enum NextType
	{
		Next,
		HighlightBtnNext,
		Highlight,
		ObjectMove,
		ObjectMoveNoText,
		ObjectSelect,
		ObjectHintNext,
		ObjectHint
	}
}
