/*
 * Switches the menu between the cars panel and the circuits panel. Start hides the special offer
 * once unlock-all is bought, hides the circuits panel and asks the car list to build its rows.
 * onSelectCarClick stores the sheet's car as PlayerData.carSelected, swaps the panels, puts the
 * circuit sheet in normal mode and replays the circuits panel's slide. The end of that slide
 * raises the static onCircuitAnimationFinished event.
 */
using UnityEngine;

/// <summary>
/// Controlador de los paneles del menú: lista de coches y circuitos.
/// </summary>
public class GUIController : MonoBehaviour
{
	#region Public Vars
	public GameObject carsPanel;
	public GameObject circuitsPanel;
	public UIButton SpecialOfferButton;

	public delegate void CircuitAnimationFinished();
	public static event CircuitAnimationFinished onCircuitAnimationFinished;
	#endregion

	#region Private Vars
	private static GUIController _instance;
	#endregion

	#region GetterSetters
	public static GUIController Instance {
		get
		{
			if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de GUIController hasta que no se haya hecho el Awake del gameobject que contiene el script de GUIController. Una causa probable es que se esté llamando a GUIController desde un método Awake.");
			return _instance;
		}
	}
	#endregion

	#region Unity Functions
	void Awake(){
		_instance = this;
	}

	void Start()
	{
		if (PlayerData.Instance.unlockAllPurchased)
			SpecialOfferButton.gameObject.SetActive(false);

		circuitsPanel.SetActive(false);
		CarListController.Instance.reloadCars();
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// Leaves the car list for the circuits panel in story mode, which slides in.
	/// </summary>
	public void onSelectCarClick()
	{
		Debug.Log("onSelectCarClick");
		PlayerData.Instance.carSelected = CarSheetController.Instance.carProperties.idcar;

		carsPanel.SetActive(false);
		circuitsPanel.SetActive(true);
		CircuitSheetController.Instance.onNormalModeClick();

		TweenPosition tp = circuitsPanel.GetComponent<TweenPosition>();
		// Rewinds first, so each press plays the slide from its start rather than from where the
		// last one stopped.
		tp.ResetToBeginning();
		tp.enabled = true;
		tp.SetOnFinished(new EventDelegate(this, "onCircuitsPanelShown"));
		tp.PlayForward();
	}
	#endregion

	#region Private Functions
	void onCircuitsPanelShown()
	{
		if (onCircuitAnimationFinished != null)
		{
			onCircuitAnimationFinished();
		}
	}
	#endregion
}
