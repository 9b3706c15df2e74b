/// <summary>
/// Prices of the game's progress.
/// </summary>
public class FDAdvanceController
{
	public static int getCarCost(int idcar)
	{
		return 1000 * idcar;
	}

	/// <summary>
	/// The price of taking the car to that level.
	/// </summary>
	public static int getImprovementCarCost(int idcar, int level)
	{
		return 100 * (idcar + 1) * level;
	}
}
