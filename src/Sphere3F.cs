/// <summary>
/// Value type pairing a Vector3F center with a FixedPoint radius; assignment copies both fields.
/// </summary>
public struct Sphere3F
{
	public Vector3F center;
	public FixedPoint radius;
}
