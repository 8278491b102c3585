/// <summary>
/// Lists the three kinds of penalty the game tells apart.
/// </summary>
public enum Penalty
{
	Chicken,
	Cow,
	AIObstacleVehicle
}
