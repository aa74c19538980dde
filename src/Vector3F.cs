/// <summary>
/// Holds three FixedPoint coordinates as public fields, with no operations.
/// </summary>
public struct Vector3F
{
	public FixedPoint x;
	public FixedPoint y;
	public FixedPoint z;
}
