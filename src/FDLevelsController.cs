/// <summary>
/// Rules of the story missions.
/// </summary>
public class FDLevelsController
{
	/// <summary>
	/// Every third level, from level 2, is a duel; the others alternate chrono and race.
	/// </summary>
	public static Mission.Type getMissionTypeForLevel(int level, int phase)
	{
		if (level % 3 == 2) return Mission.Type.Duel;
		return (level % 3 == 0) ? Mission.Type.Chrono : Mission.Type.Race;
	}

	/// <summary>
	/// In the same points as PlayerData.points: 100 for the first mission, 20 more for each after it.
	/// </summary>
	public static int getLevelOfImprovementRequired(int level, int phase)
	{
		return 100 + 20 * (phase * Missions.LEVELS_PER_PHASE + level);
	}
}
