/*
 * Fills one mission row: the title, the required level shown in an available or an unavailable
 * label depending on the player's points, one icon for the mission type, and a done check.
 * selectRow and deselectRow toggle the row highlight.
 */
using UnityEngine;

/// <summary>
/// Fila de listado de misiones de circuito.
/// </summary>
public class CircuitMissionItem : MonoBehaviour
{

	#region Public Vars
    public UILabel titleLabel;
    public UILabel levelAvailableLabel;
    public UILabel levelUnavailableLabel;

    public UITexture chronoTexture;
    public UITexture raceTexture;
    public UITexture duelTexture;

    public UISprite selectedBackground;
    public UITexture checkDoneTexture;
	#endregion

	#region Public Functions
    public void set(Mission mission)
    {
        titleLabel.text = mission.title;
        
        int levelRequired = mission.levelRequired;
        Mission.Type type = mission.type;

        levelAvailableLabel.text = levelRequired.ToString();
        levelUnavailableLabel.text = levelRequired.ToString();

        // Points equal to the requirement count as available: 200 points meet a requirement of
        // 200.
        levelAvailableLabel.gameObject.SetActive(PlayerData.Instance.points >= levelRequired);
        levelUnavailableLabel.gameObject.SetActive(PlayerData.Instance.points < levelRequired);

        chronoTexture.gameObject.SetActive(type == Mission.Type.Chrono);
        raceTexture.gameObject.SetActive(type == Mission.Type.Race);
        duelTexture.gameObject.SetActive(type == Mission.Type.Duel);

        checkDoneTexture.gameObject.SetActive(mission.completed);
    }

    public void selectRow(){
        selectedBackground.gameObject.SetActive(true);
    }
    public void deselectRow(){
        selectedBackground.gameObject.SetActive(false);

    }
	
	#endregion
}
