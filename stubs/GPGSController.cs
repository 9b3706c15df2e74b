// Stand-in for the leaderboard plug-in. Sign-in is not rebuilt: PlayerData.GPGSEnabled stays false
// unless a test sets it.
using UnityEngine;

public class GPGSController
{
	private static GPGSController _instance;

	public static GPGSController Instance
	{
		get
		{
			if (_instance == null) _instance = new GPGSController();
			return _instance;
		}
	}

	public void updatePointsLeaderboard(int points)
	{
		Debug.Log("Leaderboard points submitted: " + points);
	}
}
