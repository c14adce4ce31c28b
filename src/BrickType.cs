/// <summary>
/// Four brick kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum BrickType
{
	ORE,
	OBSTACLE,
	GAS_PREV,
	GAS,
}
