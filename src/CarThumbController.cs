/*
 * Shows one car thumbnail in a list: its image, a locked overlay for cars not bought, the
 * newTexture overlay for later cars, and a background that select hides and unselect shows.
 */
using UnityEngine;

/// <summary>
/// Controlador de thumbnail de coche.
/// </summary>
public class CarThumbController : MonoBehaviour
{
	#region Public Vars

    [Header("GUI references")]
	public UISprite unselectedBackground;
	public UITexture carTexture;
	public UITexture newTexture;
	public UITexture lockedTexture;

	#endregion
	
	#region Unity Functions
	// Use this for initialization
	void Start ()
	{
	
	}

	#endregion
	
	#region Public Functions
	public void set(CarsTags carInfo, Texture2D thumbnail)
	{
		unselectedBackground.gameObject.SetActive(true);
		lockedTexture.gameObject.SetActive(carInfo.purchased==0);
		
		carTexture.mainTexture = thumbnail;
        // The newTexture overlay appears for car ids 4 and above.
        newTexture.gameObject.SetActive(carInfo.idcar >= 4);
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
