using System;

/// <summary>
/// Defines the various banner position supported.
/// </summary>
public enum IronSourceBannerPosition
{
	/// <summary>
	/// Values start at 1, so a zero value matches no position or size.
	/// </summary>
	TOP = 1,
	BOTTOM = 2
}
/// <summary>
/// Defines the various banner sizes supported.
/// </summary>
public enum IronSourceBannerSize
{
	BANNER = 1,
	LARGE_BANNER = 2,
	RECTANGLE_BANNER = 3,
	[Obsolete] TABLET_BANNER = 4,
	SMART_BANNER  = 5
}
