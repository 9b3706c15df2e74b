/*
 * Builds the mission list once, lazily, and answers queries about it. The constructor walks
 * worlds, phases and levels in order, so each mission's id equals its list index. It reads each
 * completion flag from PlayerData at that moment. Later PlayerData changes show up only if the
 * Mission objects are updated too. The getCurrent methods and getNextMission scan the list in that
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Missions
{
	private static Missions _instance = null;
	
	public const int LEVELS_PER_PHASE = 16;
    public const int PHASES_PER_WORLD = 4;

    public const int TOTAL_WORLDS = 1;

    /// <summary>
    /// Created on first access, so Localization and PlayerData must be ready by then.
    /// </summary>
    public static Missions Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Missions ();
			}
			return  _instance;
		}
	}
	
	public List<Mission> missions;
	
	private Missions()
	{
		int missionCount = 0;
        // With 1 world, 4 phases and 16 levels the loops visit exactly 64 slots, so every slot
        // gets a mission. missionCount advances for every slot, so ids stay positional.
        int missionsToCreate = 64;
		
		missions = new List<Mission>();

        for (int world = 0; world < TOTAL_WORLDS; world++)
        {
		    for (int phase = 0; phase < PHASES_PER_WORLD; phase++)
		    {
			    for (int level = 0; level < LEVELS_PER_PHASE; level++)
			    {
                    if (missionCount < missionsToCreate)
                    {
                        int levelOfImprovementRequired = FDLevelsController.getLevelOfImprovementRequired (level, phase);
                        Mission.Type missionType = FDLevelsController.getMissionTypeForLevel (level, phase);
				
			            string title = Localization.Get("TITLE_" + world.ToString() + "_" + phase.ToString() + "_" + level.ToString());
			            title = GeneralFunctions.ToTitleCase (title.ToLower());
				
                        // Integer division picks the circuit. A Duel at level 7 gets (7/3)%4 = 2,
                        // while another type at level 7 gets (7-2)%5 = 0, and at level 4 gets
                        // (4-1)%5 = 3.
                        int circuitId = (missionType == Mission.Type.Duel) ? (level / 3) % 4 : (level - level / 3) % 5;
				
				        bool completed = PlayerData.Instance.isMissionCompleted(missionCount);
				
				        Mission mission = new Mission(missionCount, 
													  level,
                                                      phase, 
                                                      world, 
													  title , 
													  levelOfImprovementRequired, 
													  missionType, 
													  circuitId, 
													  completed);
                        missions.Add (mission);
                    }
                    missionCount++;
			    }
            }
		}
	}
	
	public Mission getMission(int level, int phase, int world)
	{
        // With world 0 this is 16 * phase + level, matching the build order; for example, phase 2,
        // level 5 gives 37.
        return getMission(PHASES_PER_WORLD * world + LEVELS_PER_PHASE * phase + level);
	}
	
	// METODO ANTIGUO USADO PARA TRANSICION DESDE EL SISTEMA DE MISIONES ->World<- al SISTEMA DE MISIONES ->World-Phase-Level<-
	public Mission getMission(int id)
	{
        // Indexes the list directly, so an id outside 0 to Count-1 throws
        // ArgumentOutOfRangeException.
        return missions [id];
	}
	
	/// <summary>
	/// Returns the highest levelNumber among completed missions across all phases, or 0 when none
	/// is completed. getCurrentPhase and getCurrentWorld work the same way on phase and world.
	/// </summary>
	public int getCurrentLevel()
	{
		int currentLevel = 0;
		foreach (Mission mission in missions)
		{
			if (mission.completed && mission.levelNumber > currentLevel)
			{
				currentLevel = mission.levelNumber;
			}
		}
		return currentLevel;
	}
	
	public int getCurrentPhase()
	{
		int currentPhase = 0;
		foreach (Mission mission in missions)
		{
			if (mission.completed && mission.phaseNumber > currentPhase)
			{
				currentPhase = mission.phaseNumber;
			}
		}
		return currentPhase;
	}
	
	public int getCurrentWorld()
	{
		int currentWorld = 0;
		foreach (Mission mission in missions)
		{
			if (mission.completed && mission.worldNumber > currentWorld)
			{
				currentWorld = mission.worldNumber;
			}
		}
		return currentWorld;
	}
	
	public List<Mission> getMissionsForPhase (int phase, int world)
	{
		List<Mission> missionsForPhase = new List<Mission>();
		foreach (Mission mission in missions)
		{
			// Returns a new list each call, in build order, empty when no mission matches.
			if (mission.phaseNumber == phase && mission.worldNumber == world)
			{
				missionsForPhase.Add (mission);
			}
		}
		return missionsForPhase;
	}
	
	/// <summary>
	/// Returns the first uncompleted mission in list order. It returns the last mission when all
	/// are completed, or null for an empty list.
	/// </summary>
	public Mission getNextMission()
	{
		Mission lastUnlockedMission = null;
		foreach (Mission mission in missions)
		{
			if (mission.completed)
			{
				lastUnlockedMission = mission;
			}
			else
			{
				return mission;
			}
		}
		return lastUnlockedMission;
	}
}
