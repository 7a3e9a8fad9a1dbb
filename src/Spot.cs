/// <summary>
/// What a board cell holds. space must stay 0 (the default of an empty cell); blue..yellow follow
/// the sprite indices 0..5. Map stores Spot[] with BinaryFormatter, so keep names and order.
/// </summary>
public enum Spot
{
	space,
	blue,
	green,
	purple,
	red,
	white,
	yellow,
	none,
	hard1,
	hard2
}
