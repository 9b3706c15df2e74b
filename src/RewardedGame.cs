using UnityEngine;

/// <summary>
/// A game that pays coins for its install.
/// </summary>
public class RewardedGame
{
	public string name;
	public string appId;
	public string link;
	public string image;
	public Texture2D imageTexture;

	public RewardedGame(string nameValue, string appIdValue, string linkValue, string imageValue)
	{
		name = nameValue;
		appId = appIdValue;
		link = linkValue;
		image = imageValue;
	}
}
