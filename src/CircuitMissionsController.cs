/*
 * Lists the missions of one phase as rows and keeps one row selected. reloadGrid, started as a
 * coroutine from reloadMissions, highlights the phase tab, rebuilds the rows and selects the
 * player's next mission if it belongs to that phase. Selecting a row writes the circuit and
 * mission ids to PlayerData, swaps the circuit picture and enables start only when the player's
 * points reach the requirement. After each layout pass, onGridReposition scrolls near the selected
 * row, and a circuit-animation event from GUIController triggers another pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lista de misiones por circuito para el modo de juego historia.
/// </summary>
public class CircuitMissionsController : MonoBehaviour
{
	#region Public Vars
    public UIScrollView scrollView;
    public UIGrid missionsGrid;
    public GameObject missionRow;
    public UITexture circuitImage;

    public UIWidget missionUnavailableContainer;
    public UIButton startButton;

    public List<CircuitMissionTab> tabs;
    public List<Texture2D> circuitThumbnails;
    public List<Texture2D> duelCircuitThumbnails;

	#endregion

	#region Private Vars

    private static CircuitMissionsController _instance;
    /// <summary>
    /// Row selected in the grid, or -1 when the next mission is not in this phase.
    /// </summary>
    private int _selectedMissionIndex;

    /// <summary>
    /// Missions of the shown phase, in row order.
    /// </summary>
    private List<Mission> _missions;

	#endregion
	
	#region Getter/Setters Functions
	public static CircuitMissionsController Instance {
	    get
	    {
            if (_instance == null) Debug.LogError("ADVERTENCIA: No se puede llamar a la instancia de CircuitMissionsController hasta que no se haya hecho el Awake del gameobject que contiene el script de CircuitMissionsController. Una causa probable es que se esté llamando a CircuitMissionsController desde un método Awake.");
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

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled list ignores the animation event.
        GUIController.onCircuitAnimationFinished += handleOnCircuitAnimationFinished;
    }
    void OnDisable()
    {
        GUIController.onCircuitAnimationFinished -= handleOnCircuitAnimationFinished;
    }
	
	#endregion

	#region Public Functions

    public void reloadMissions()
    {
        // Opens the tab for the player's current phase.
        int currentPhase = Missions.Instance.getCurrentPhase();
        reloadMissions(currentPhase);
    }

    public void reloadMissions(int tabIndex)
    {
        if (_instance != null)
        {
            // Reset here; reloadGrid later sets it to the row of the next mission.
            _selectedMissionIndex = 0;
            StartCoroutine(reloadGrid(tabIndex));
        }
    }

	#endregion

	#region Private Functions

    IEnumerator reloadGrid(int tabIndex)
    {

        // A phase without a tab is ignored, and the old rows stay.
        if (tabIndex >= tabs.Count)
            yield break;

        tabs[tabIndex].select();

        _missions = Missions.Instance.getMissionsForPhase(tabIndex, 0);
        Debug.Log("reloadGrid: " + _missions.Count + " items");
        if (missionsGrid.transform.childCount > 0)
        {
            while (missionsGrid.transform.childCount > 0)
            {
                NGUITools.Destroy(missionsGrid.transform.GetChild(0).gameObject);
            }

            yield return new WaitForEndOfFrame();
        }

        foreach (Mission mission in _missions)
        {
            GameObject gridItem = NGUITools.AddChild(missionsGrid.gameObject, missionRow);

            List<EventDelegate> clickEvent = new List<EventDelegate>();
            EventDelegate clickDelegate = new EventDelegate(this, "onItemClick");
            // IndexOf gives the row position, so each row passes its own index to onItemClick; a
            // mission listed twice would pass its first index.
            clickDelegate.parameters[0] = new EventDelegate.Parameter(_missions.IndexOf(mission));
            clickEvent.Add(clickDelegate);


            gridItem.GetComponent<UIButton>().onClick = clickEvent;

            gridItem.GetComponent<CircuitMissionItem>().set(mission);
            
        }


        Mission nextMission = Missions.Instance.getNextMission();
        // IndexOf gives -1 when the next mission belongs to another phase; selectMission then
        // returns early and no row is highlighted.
        _selectedMissionIndex = _missions.IndexOf(nextMission);
        selectMission(_selectedMissionIndex);

        yield return new WaitForEndOfFrame();

        // The callback is set before Reposition so that the scroll follows the layout.
        missionsGrid.onReposition = onGridReposition;

       missionsGrid.Reposition();
    }




    void selectMission(int index)
    {
        Debug.Log("selectMission("+index+")");
        // Out-of-range indexes, including -1, change nothing.
        if (index >= _missions.Count || index < 0) return;

        // Skips the deselect when no row is selected, as after a reload that found no next
        // mission.
        if (_selectedMissionIndex >= 0)
        {
            missionsGrid.GetChild(_selectedMissionIndex).gameObject.GetComponent<CircuitMissionItem>().deselectRow();
        }
        missionsGrid.GetChild(index).gameObject.GetComponent<CircuitMissionItem>().selectRow();
        _selectedMissionIndex = index;


        PlayerData.Instance.circuitSelected = _missions[index].circuitId;
		PlayerData.Instance.missionSelected = _missions[index].id;

        // Duel missions use their own picture list; both lists are indexed by circuitId.
        circuitImage.mainTexture = (_missions[index].type == Mission.Type.Duel) ? duelCircuitThumbnails[_missions[index].circuitId] : circuitThumbnails[_missions[index].circuitId];
        

        // Start stays blocked until points reach the requirement; equal points are enough.
        missionUnavailableContainer.gameObject.SetActive(_missions[index].levelRequired > PlayerData.Instance.points);
        startButton.isEnabled = _missions[index].levelRequired <= PlayerData.Instance.points;
    }

    void onItemClick(int index)
    {
        Debug.Log("onItemClick");

        GUISoundController.Instance.playButtonClickSound();
        selectMission(index);

    }

    void handleOnCircuitAnimationFinished()
    {
        Debug.Log("handleOnCircuitAnimationFinished");

        missionsGrid.onReposition = onGridReposition;
        missionsGrid.Reposition();

    }

    void onGridReposition()
    {
        Debug.Log("onGridReposition");
        // Scrolls to the selected row's share of the list minus 0.05, floored at 0: row 5 of 10
        // gives 0.45, and row -1 gives 0, the top.
        scrollView.SetDragAmount(0f, Mathf.Max(0f,(float)_selectedMissionIndex / (float)_missions.Count - 0.05f), false); 
    }

	#endregion
}
