/*
 * Fills the cars grid with one clone of carBlock per catalogue car and wires each clone's button
 * to select that car. reloadCars starts a rebuild coroutine. The coroutine destroys the old rows,
 * waits a frame, adds the new rows and waits another frame. It then lays out the grid, resets the
 * scroll and reselects the previously selected index, which also fills and shows the car sheet.
 * The static _instance is set in Awake, so Instance and reloadCars work only after it has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Crea la lista de coches dentro de un grid y muestra la ficha del coche seleccionado.
/// </summary>
public class CarListController : MonoBehaviour
{
	#region Public Vars
	public UIGrid carsGrid;
	public UIScrollView scrollView;
	public GameObject carBlock;
	public List<Texture2D> carThumbnails;
	#endregion

	#region Private Vars
	private static CarListController _instance;

	List<CarsTags> _cars;
	/// <summary>
	/// Survives reloads. It serves both as the grid child index and as idcar, because rows are
	/// added in idcar order from getAllSpecCar.
	/// </summary>
	int _selectedCarIndex = 0;
	#endregion

	#region Getter/Setters Functions
	public static CarListController Instance {
		get
		{
			if (_instance == null) Debug.LogError("ADVERTENCIA: No se puede llamar a la instancia de CarListController hasta que no se haya hecho el Awake del gameobject que contiene el script de CarListController. Una causa probable es que se esté llamando a CarListController desde un método Awake.");
			return _instance;
		}
	}
	#endregion

	#region Unity Functions
	void Awake(){
		_instance = this;
	}
	#endregion

	#region Public Functions
	public void reloadCars()
	{
		if(_instance != null)
			StartCoroutine(reloadGrid());
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// Rebuilds the rows and selects the car that was selected before, so the sheet shows what an
	/// upgrade or a purchase just changed.
	/// </summary>
	IEnumerator reloadGrid()
	{
		_cars = DataManagerController.Instance.queryCars.getAllSpecCar();
		Debug.Log("reloadGrid: " + _cars.Count + " items");
		if(carsGrid.transform.childCount > 0)
		{
			while(carsGrid.transform.childCount > 0)
			{
				NGUITools.Destroy(carsGrid.transform.GetChild(0).gameObject);
			}

			yield return new WaitForEndOfFrame();
		}

		foreach(CarsTags carInfo in _cars)
		{
			GameObject gridItem = NGUITools.AddChild(carsGrid.gameObject, carBlock);

			List<EventDelegate> clickEvent = new List<EventDelegate>();
			EventDelegate clickDelegate = new EventDelegate(this, "onCarThumbClick");
			// The row's CarsTags rides in the delegate's first parameter, so onCarThumbClick
			// receives the car of the row that was clicked.
			clickDelegate.parameters[0] = new EventDelegate.Parameter(carInfo);
			clickEvent.Add(clickDelegate);

			gridItem.GetComponent<UIButton>().onClick = clickEvent;
			gridItem.GetComponent<CarThumbController>().set(carInfo, carThumbnails[carInfo.idcar]);
		}

		yield return new WaitForEndOfFrame();

		carsGrid.Reposition();
		scrollView.ResetPosition();

		selectCar(_selectedCarIndex);
	}

	void selectCar(int carIndex)
	{
		Debug.Log("selectCar: " + carIndex + ", _selectedCar: " + _selectedCarIndex);

		// The old row is unselected before the new one is selected, so selecting the same index
		// again leaves it selected.
		carsGrid.GetChild(_selectedCarIndex).gameObject.GetComponent<CarThumbController>().unselect();
		carsGrid.GetChild(carIndex).gameObject.GetComponent<CarThumbController>().select();
		_selectedCarIndex = carIndex;

		CarSheetController.Instance.setSheet(_cars[carIndex]);
		CarSheetController.Instance.show();
	}

	void onCarThumbClick(CarsTags carInfo)
	{
		Debug.Log("onCarThumbClick");
		GUISoundController.Instance.playButtonClickSound();

		// The car's idcar is used as the grid index, which matches because rows are added in
		// catalogue order.
		selectCar(carInfo.idcar);
	}
	#endregion
}
