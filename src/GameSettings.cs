using UnityEngine;

public sealed class GameSettings
{
	private static GameSettings _instance = null;

	public static GameSettings Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameSettings ();
			}
			return _instance;
		}
	}

	public string bundleId = Application.bundleIdentifier;

	/// <summary>
	/// The store this build sells through.
	/// </summary>
	public string platform = "android";
}
