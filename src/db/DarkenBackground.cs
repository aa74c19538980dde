/*
 * Darkening layouts valued 0 to 4 in order; EMPTY holds 4.
 */
using System;

namespace db
{
	[Flags]
	public enum DarkenBackground
	{
		TOP_CENTER,
		TOP_BOTTOM,
		CENTER_BOTTOM,
		ALL,
		EMPTY
	}
}
