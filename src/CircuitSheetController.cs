/*
 * Drives the circuit panel. setSheet shows select or buy for a track, the two mode buttons switch
 * between mission play and free practice, and start loads the race scene. In practice mode the
 * scene follows the track on the sheet; otherwise it follows the mission saved in PlayerData, with
 * duels using a separate scene prefix. Mode changes reload either the missions list or the circuit
 * list, and the circuit list in turn calls setSheet.
 */
using UnityEngine;

/// <summary>
/// Controlador de la ficha de propiedades del circuito.
/// </summary>
public class CircuitSheetController : MonoBehaviour
{
	#region Private Vars
    
	/// <summary>
	/// Set in each Awake; Instance returns it.
	/// </summary>
	private static CircuitSheetController _instance;
    #endregion

    #region Public Vars

    [Header("GUI references")]
	public UIWidget selectButtonContainer;
    public UIButton selectButton;
	
	public UIWidget buyButtonContainer;
	public UILabel buyPriceLabel;
    
    public UIButton normalModeButtonSelected;
    public UIButton normalModeButtonUnselected;
    public UIButton practiceModeButtonSelected;
    public UIButton practiceModeButtonUnselected;


    public UIWidget historyModeContainer;
    public UIWidget quickModeContainer;

    /// <summary>
    /// Track last passed to setSheet; used for practice starts and purchases.
    /// </summary>
    [HideInInspector]
    public TracksTags trackProperties;
	#endregion

    #region GetterSetters

	/// <summary>
	/// Devuelve la instancia del manejador de la ficha de circuitos, en caso de que la escena en curso tenga esta ficha. Si no, devolverá null, dando un error y cancelando la ejecución.
	/// Uso: CircuitSheetController.Instance.<Método o variable a la que querer acceder>
	/// </summary>
	/// <value><c>Instance</c>.</value>
	public static CircuitSheetController Instance {
	    get
	    {
            if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de CircuitSheetController hasta que no se haya hecho el Awake del gameobject que contiene el script de CircuitSheetController. Una causa probable es que se esté llamando a CircuitSheetController desde un método Awake.");
            return _instance;		
		}
	}
	#endregion
	
	#region Unity Functions
	void Awake(){
		_instance = this;		
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	#endregion
	
	#region Public Functions

	public void setSheet(TracksTags properties)
	{
		
        trackProperties = properties;

        buyPriceLabel.text = properties.moneyToUnlock.ToString();

		
		// Owned tracks (purchased == 1) show select; any other value shows buy.
		selectButtonContainer.gameObject.SetActive(properties.purchased == 1);
		buyButtonContainer.gameObject.SetActive(properties.purchased != 1);

	}
	
	public void onStartButtonClick()
	{
		GUISoundController.Instance.playButtonClickSound();
		
		// Flagged before any scene load, as in the car sheet's launch.
		CarSceneController.Instance.ApplicationIsQuiting = true;
        if (PlayerData.Instance.practiceMode)
        {
            // Practice uses the sheet's track id as the scene suffix.
            Application.LoadLevel("LEVEL_0_0_" + trackProperties.idtrack);

        }
        else
        {
			
            // Mission mode ignores trackProperties and takes the circuit from the selected
            // mission.
            Mission currentMission = Missions.Instance.getMission(PlayerData.Instance.missionSelected);
            if (currentMission.type == Mission.Type.Duel)
            {
                Application.LoadLevel("LEVEL_1_0_" + currentMission.circuitId);
            }
            else
            {
                Application.LoadLevel("LEVEL_0_0_" + currentMission.circuitId);
            }
        }
	}
	
	public void onBuyButtonClick()
	{
		GUISoundController.Instance.playButtonClickSound();
        
		UnlockPopupController.Instance.show(trackProperties);
	}

    public void onNormalModeClick()
    {
        normalModeButtonSelected.gameObject.SetActive(true);
        normalModeButtonUnselected.gameObject.SetActive(false);
        practiceModeButtonSelected.gameObject.SetActive(false);
        practiceModeButtonUnselected.gameObject.SetActive(true);

        PlayerData.Instance.practiceMode = false;

        // Mission mode always shows select and hides buy, whatever the ownership of the last track
        // shown.
        selectButtonContainer.gameObject.SetActive(true);
        buyButtonContainer.gameObject.SetActive(false);

        historyModeContainer.gameObject.SetActive(true);
        quickModeContainer.gameObject.SetActive(false);

        // Reloads the tab of the player's current phase.
        CircuitMissionsController.Instance.reloadMissions();
    }

    public void onPracticeModeClick()
    {
        normalModeButtonSelected.gameObject.SetActive(false);
        normalModeButtonUnselected.gameObject.SetActive(true);
        practiceModeButtonSelected.gameObject.SetActive(true);
        practiceModeButtonUnselected.gameObject.SetActive(false);

        PlayerData.Instance.practiceMode = true;

        // Practice enables the select button unconditionally.
        selectButton.isEnabled = true;

        historyModeContainer.gameObject.SetActive(false);
        quickModeContainer.gameObject.SetActive(true);

        // The rebuilt list selects track 0, whose setSheet then sets select or buy by ownership.
        CircuitListController.Instance.reloadCircuits();
    }
	#endregion

}
