using UnityEngine;

/// <summary>
/// Popup that tells the player the coins of a reward were added.
/// </summary>
public class RewardPopupController : CL_MonoSingleton<RewardPopupController>
{
	private GameObject _popup;

	void Start()
	{
		// The first child is the popup root.
		_popup = transform.GetChild(0).gameObject;
		hide();
	}

	public void show()
	{
		_popup.SetActive(true);
	}

	public void hide()
	{
		_popup.SetActive(false);
	}
}
