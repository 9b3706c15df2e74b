/*
 * Builds the circuit grid from the track table, one button per track, and keeps one of them
 * highlighted. Clicking a thumbnail selects it, stores the choice in PlayerData and hands the
 * track to the circuit sheet through setSheet. reloadGrid is a coroutine that clears old rows,
 * waits a frame, adds new rows, then repositions the grid and selects the first track. OnEnable
 * rebuilds the grid when the unlock-all purchase appears after a load made without it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Crea la lista de circuitos en modo historia dentro de un grid y controla la imagen que se muestra a la derecha
/// </summary>
public class CircuitListController : MonoBehaviour
{
	#region Public Vars
	public UIGrid circuitsGrid;
	public UIScrollView scrollView;
	public GameObject circuitBlock;
	public List<Texture2D> circuitThumbnails;
	#endregion

	#region Private Vars
    private static CircuitListController _instance;

	/// <summary>
	/// Tracks in grid order; each list index matches its grid child.
	/// </summary>
	List<TracksTags> _circuits;
	/// <summary>
	/// Grid child currently highlighted; starts at 0.
	/// </summary>
	int _selectedCircuitIndex;
	bool _gridLoaded = false;
	/// <summary>
	/// Unlock-all state seen at the last load, compared against the current state in OnEnable.
	/// </summary>
	bool _unlockedEverything;
	#endregion
	
	#region Getter/Setters Functions

	/// <summary>
	/// Devuelve la instancia del manejador de selección de circuito, en caso de que la escena en curso tenga esta ficha. 
	/// Si no, devolverá null, dando un error y cancelando la ejecución.
	/// Uso: CircuitListController.Instance.<Método o variable a la que querer acceder>
	/// </summary>
	public static CircuitListController Instance {
	    get
	    {
            if (_instance == null) Debug.LogError("ADVERTENCIA: No se puede llamar a la instancia de CircuitListController hasta que no se haya hecho el Awake del gameobject que contiene el script de CircuitListController. Una causa probable es que se esté llamando a CircuitListController desde un método Awake.");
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
		_selectedCircuitIndex = 0;
	}

	void OnEnable(){
		// Runs only after a first load, so the grid is never first built from here.
		if(_gridLoaded && !_unlockedEverything && PlayerData.Instance.unlockAllPurchased)
		{
			Debug.Log("UNLOCK EVERYTHING JUST BOUGHT, RELOADING GRID....");
			StartCoroutine(reloadGrid());
		}
	}
	
	#endregion

	#region Public Functions
	public void reloadCircuits()
	{
		// Does nothing until an instance has run Awake.
		if(_instance != null)
			StartCoroutine(reloadGrid());
	}
	#endregion

	#region Private Functions

	IEnumerator reloadGrid()
	{
		_gridLoaded = true;
		_unlockedEverything = PlayerData.Instance.unlockAllPurchased;

		_circuits = DataManagerController.Instance.queryTracks.getAllSpecTrack();
		Debug.Log("reloadGrid: " + _circuits.Count + " items");
		if(circuitsGrid.transform.childCount > 0 )
		{
			// The loop relies on each destroy detaching the child from the grid. The frame wait
			// afterwards lets the destruction finish before new rows are added.
			while(circuitsGrid.transform.childCount > 0 )
			{
				NGUITools.Destroy(circuitsGrid.transform.GetChild(0).gameObject);
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		foreach(TracksTags circuitInfo in _circuits)
		{
			Debug.Log("CIRCUIT: " + circuitInfo.idtrack + "," + circuitInfo.name);

            GameObject gridItem = NGUITools.AddChild(circuitsGrid.gameObject, circuitBlock);
			
			List<EventDelegate> clickEvent = new List<EventDelegate>();            
            EventDelegate clickDelegate = new EventDelegate(this, "onCircuitThumbClick");
            // Each button carries its own track record to onCircuitThumbClick.
            clickDelegate.parameters[0] = new EventDelegate.Parameter(circuitInfo);
            clickEvent.Add(clickDelegate);
			
			gridItem.GetComponent<UIButton>().onClick = clickEvent;           
            // The thumbnail is looked up by idtrack, so circuitThumbnails needs an entry at every
            // track id.
            gridItem.GetComponent<CircuitThumbController>().set(circuitInfo,circuitThumbnails[circuitInfo.idtrack], false);
		}

		// The grid is laid out and scrolled back to the start only after a frame has passed.
		yield return new WaitForEndOfFrame();
		
		circuitsGrid.Reposition();
		
		scrollView.ResetPosition();
		

        // Always lands on the first track, which also fills the sheet.
        selectCircuit(0);

		
	}

    void selectCircuit(int circuitIndex)
    {

		Debug.Log("selectCircuit: " + circuitIndex + ", _selectedCircuit: " + _selectedCircuitIndex );
		
		// Unhighlights the previous child first; when both indexes are the same, the row ends up
		// highlighted.
		circuitsGrid.GetChild(_selectedCircuitIndex).gameObject.GetComponent<CircuitThumbController>().unselect();
		circuitsGrid.GetChild(circuitIndex).gameObject.GetComponent<CircuitThumbController>().select();
        _selectedCircuitIndex = circuitIndex;

        PlayerData.Instance.circuitSelected = circuitIndex;

        CircuitSheetController.Instance.setSheet(_circuits[circuitIndex]);

    }


	void onCircuitThumbClick(TracksTags circuitInfo){
		Debug.Log("onCircuitThumbClick");
		GUISoundController.Instance.playButtonClickSound();

        // Uses idtrack as the grid position, so track ids must run 0, 1, 2 and onward in the order
        // loaded.
        selectCircuit(circuitInfo.idtrack);
		
	}

	#endregion
}
