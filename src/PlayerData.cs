using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's state, kept in memory. A new player owns car 0 and track 0, has every car at level 0
/// and no coins.
/// </summary>
public sealed class PlayerData
{
	private static PlayerData _instance = null;

	public static PlayerData Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayerData ();
			}
			return _instance;
		}
	}

	public int coins = 0;
	public int points = 0;
	public bool unlockAllPurchased = false;
	public int carSelected = 0;
	public int circuitSelected = 0;
	public int missionSelected = 0;
	public bool practiceMode = false;
	public bool GPGSEnabled = false;

	private Dictionary<int, int> _carLevels = new Dictionary<int, int>();
	private List<int> _carsUnlocked = new List<int> { 0 };
	private List<int> _tracksUnlocked = new List<int> { 0 };
	private List<string> _gamesRewarded = new List<string>();

	private PlayerData()
	{
		recalculateTotalPoints();
	}

	#region Cars and tracks
	public int getCarLevel(int idcar)
	{
		int level;
		return _carLevels.TryGetValue(idcar, out level) ? level : 0;
	}

	public void upgradeCarLevel(int idcar)
	{
		_carLevels[idcar] = getCarLevel(idcar) + 1;
	}

	public bool isCarUnlocked(int idcar)
	{
		return _carsUnlocked.Contains(idcar);
	}

	public void setCarUnlocked(int idcar)
	{
		if (!isCarUnlocked(idcar)) _carsUnlocked.Add(idcar);
	}

	public bool isTrackUnlocked(int idtrack)
	{
		return _tracksUnlocked.Contains(idtrack);
	}

	public void setTrackUnlocked(int idtrack)
	{
		if (!isTrackUnlocked(idtrack)) _tracksUnlocked.Add(idtrack);
	}

	/// <summary>
	/// The sum of the car points that CarSheetController shows, over the cars owned.
	/// </summary>
	public void recalculateTotalPoints()
	{
		points = 0;
		foreach (int idcar in _carsUnlocked)
		{
			points += 100 * (idcar + 1) + 20 * getCarLevel(idcar);
		}
	}
	#endregion

	#region Missions and rewards
	/// <summary>
	/// Missions are completed in the race scenes, which are not part of these menus.
	/// </summary>
	public bool isMissionCompleted(int id)
	{
		return false;
	}

	public bool alreadyReceivedGameReward(string appId)
	{
		return _gamesRewarded.Contains(appId);
	}

	public void setReceivedGameReward(string appId)
	{
		_gamesRewarded.Add(appId);
	}
	#endregion
}
