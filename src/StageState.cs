/// <summary>
/// Three stage states; NoPlay is set to 0, so Play is 1 and Clear is 2.
/// </summary>
public enum StageState
{
	NoPlay =0,
	Play,
	Clear,
}
