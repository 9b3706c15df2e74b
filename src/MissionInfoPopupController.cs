/*
 * Shows a popup that pauses the game, describes the selected mission's type, and lets the player
 * start the race through a static event. Awake takes the first child as the popup and hides it.
 * show sets the localization key and pauses time, and both the close and start clicks resume it.
 */
using UnityEngine;

public class MissionInfoPopupController : MonoBehaviour
{
	private static MissionInfoPopupController _instance = null;
	
	private GameObject _popup;
	
	public UILabel InfoMissiontext;
	
	public delegate void StartRaceClicked();
	public static event StartRaceClicked OnStartRaceClicked;
	
	void Awake()
    {
		_instance = this;
		
		// The popup must be the first child of this object.
		_popup = transform.GetChild(0).gameObject;
		_popup.SetActive (false);
	}
	
	/// <summary>
	/// Logs an error and returns null if read before Awake has run.
	/// </summary>
	public static MissionInfoPopupController Instance
	{
        get
		{
			if (_instance == null)
            {
                Debug.LogError ("ERROR: No se puede llamar a la instancia de MissionInfoPopupController hasta que no se haya hecho el Awake del gameobject que contiene el script de MissionInfoPopupController. Una causa probable es que se esté llamando a MissionInfoPopupController desde un método Awake.");
            }
			return _instance;
		}
	}
	
	public void show()
	{
		// The key is set before the popup shows, since UILocalize reads it when the label is enabled.
		setMissionText();

		_popup.SetActive(true);
		
		// Freezes time-scaled updates while the popup is open; onCloseClick restores a scale of 1.
		Time.timeScale = 0;
		Screen.showCursor = true;
	}

	public void onCloseClick()
	{
		_popup.SetActive(false);

		Time.timeScale = 1;
		Screen.showCursor = true;
	}

	public void onStartClick()
	{
		// Closing first restores the time scale before subscribers start the race.
		onCloseClick ();

		if (OnStartRaceClicked != null)
		{
			OnStartRaceClicked();
		}
	}

	void setMissionText()
	{
		// Looks up the mission with PlayerData.missionSelected used as a list index, so it must be
		// a valid mission id.
		Mission.Type type = Missions.Instance.getMission(PlayerData.Instance.missionSelected).type;
		switch (type)
		{
			case Mission.Type.Chrono:
				InfoMissiontext.GetComponent<UILocalize>().key = "GUI_MISSIONTYPE_CHRONO";
				break;
			case Mission.Type.Race:
				InfoMissiontext.GetComponent<UILocalize>().key = "GUI_MISSIONTYPE_RACE";
				break;
			case Mission.Type.Duel:
				InfoMissiontext.GetComponent<UILocalize>().key = "GUI_MISSIONTYPE_DUEL";
				break;
		}
	}
}
