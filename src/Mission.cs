/*
 * Holds one mission's data: its id, its level, phase and world position, its title, required
 * improvement level, race type, circuit and completion flag.
 */
using UnityEngine;

public class Mission 
{
	public int id;
	public int levelNumber;
	public int phaseNumber;
	public int worldNumber;
	public string title;
	public int levelRequired;
	public Type type;
	public int circuitId;
	/// <summary>
	/// The false default never survives construction, because the constructor copies each argument
	/// into its field.
	/// </summary>
	public bool completed = false;
	
	public enum Type
	{
		Chrono,
		Race,
		Duel
	}
	
	public Mission(int idValue, int levelNumberValue, int phaseNumberValue, int worldNumberValue, string titleValue, int levelRequiredValue, Type typeValue, int circuitIdValue, bool completedValue)
	{
		id = idValue;
		levelNumber = levelNumberValue;
        phaseNumber = phaseNumberValue;
        worldNumber = worldNumberValue;
		title = titleValue;
		levelRequired = levelRequiredValue;
		type = typeValue;
		circuitId = circuitIdValue;
		completed = completedValue;
	}
}
