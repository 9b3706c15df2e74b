/*
 * Shows a popup for one locked car or circuit with its name and price, and on confirm spends the
 * player's coins to unlock it. Each show overload keeps either the car or the track and clears the
 * other, so onUnlockClick knows which one to buy; it then refreshes the matching list and hides
 * the popup.
 */
using UnityEngine;

/// <summary>
/// Popup that unlocks a car or a circuit with coins.
/// </summary>
public class UnlockPopupController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; until then Instance logs an error and returns null.
	/// </summary>
	private static UnlockPopupController _instance = null;

	private GameObject _popup;
	private CarsTags _car;
	private TracksTags _track;

	public UILabel nameLabel;
	public UILabel priceLabel;

	void Awake()
	{
		_instance = this;

		_popup = transform.GetChild(0).gameObject;
		_popup.SetActive(false);
	}

	public static UnlockPopupController Instance
	{
		get
		{
			if (_instance == null)
			{
				Debug.LogError("ERROR: No se puede llamar a la instancia de UnlockPopupController hasta que no se haya hecho el Awake del gameobject que contiene el script de UnlockPopupController. Una causa probable es que se esté llamando a UnlockPopupController desde un método Awake.");
			}
			return _instance;
		}
	}

	public void show(CarsTags car)
	{
		_car = car;
		_track = null;
		nameLabel.text = car.model;
		priceLabel.text = FDAdvanceController.getCarCost(car.idcar).ToString();
		_popup.SetActive(true);
	}

	public void show(TracksTags track)
	{
		_car = null;
		_track = track;
		nameLabel.text = track.name;
		priceLabel.text = track.moneyToUnlock.ToString();
		_popup.SetActive(true);
	}

	/// <summary>
	/// Does nothing when the coins fall short of the price.
	/// </summary>
	public void onUnlockClick()
	{
		// A car's price comes from FDAdvanceController and a circuit's from moneyToUnlock; with
		// 2000 coins a 3000 price returns here and nothing changes.
		int price = (_car != null) ? FDAdvanceController.getCarCost(_car.idcar) : _track.moneyToUnlock;
		if (price > PlayerData.Instance.coins) return;

		PlayerData.Instance.coins -= price;
		if (_car != null)
		{
			PlayerData.Instance.setCarUnlocked(_car.idcar);
			PlayerData.Instance.recalculateTotalPoints();
			CarListController.Instance.reloadCars();
		}
		else
		{
			PlayerData.Instance.setTrackUnlocked(_track.idtrack);
			CircuitListController.Instance.reloadCircuits();
		}
		hide();
	}

	public void hide()
	{
		_popup.SetActive(false);
	}
}
