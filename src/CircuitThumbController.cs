using UnityEngine;

/// <summary>
/// Controlador de thumbnail de circuito.
/// </summary>
public class CircuitThumbController : MonoBehaviour
{
	#region Public Vars

    [Header("GUI references")]
	public UISprite unselectedBackground;
	public UITexture circuitTexture;
	public UITexture newTexture;
	public UITexture lockedTexture;

	#endregion

	#region Public Functions
	/// <summary>
	/// The lock overlay shows only when purchased is 0. A thumbnail starts unselected.
	/// </summary>
	public void set(TracksTags circuitInfo, Texture2D thumbnail, bool isNew)
	{
		unselectedBackground.gameObject.SetActive(true);
		lockedTexture.gameObject.SetActive(circuitInfo.purchased == 0);

		circuitTexture.mainTexture = thumbnail;
		newTexture.gameObject.SetActive(isNew);
	}

	public void select()
	{
		unselectedBackground.gameObject.SetActive(false);
	}

	public void unselect()
	{
		unselectedBackground.gameObject.SetActive(true);
	}

	#endregion
}
