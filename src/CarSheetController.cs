/*
 * Fills and drives the car detail panel. setSheet takes a car record, rebuilds its stats at the
 * player's current upgrade level through getUpgradedCarProperties, and writes labels, price,
 * points and three rows of bars scaled against the largest value of each stat across all cars.
 * show slides the panel in; when the tween ends, onShowFinish fades in either the select and
 * upgrade buttons or the buy button, depending on ownership. The upgrade button swaps those
 * buttons for an upgrade box that previews the next level, and buying the upgrade spends coins and
 * raises the car level in PlayerData.
 */
using UnityEngine;

/// <summary>
/// Controlador de la ficha de propiedades del coche.
/// </summary>
public class CarSheetController : MonoBehaviour
{
	#region Private Vars
	/// <summary>
	/// Car record exactly as passed to setSheet, before upgrades; it drives only the base bars.
	/// </summary>
	private CarsTags _originalCarProperties;
	/// <summary>
	/// Set in each Awake, so Instance returns whichever panel woke last.
	/// </summary>
	private static CarSheetController _instance;
    #endregion

    #region Public Vars
    [Header("GUI references")]
	public UIWidget propertiesContainer;
	
	public UILabel modelLabel;
	
	public UILabel powerLabel;	
	public UILabel torqueLabel;
	public UILabel maxSpeedLabel;
	public UILabel typeLabel;
	
	/// <summary>
	/// Base bars: stats of the record passed to setSheet, each as a fraction of the largest value
	/// among all cars.
	/// </summary>
	public UISlider powerSlider;
	public UISlider torqueSlider;
	public UISlider maxSpeedSlider;
	public UISlider typeSlider;
	
	/// <summary>
	/// Bars for the stats at the player's current level of this car.
	/// </summary>
	public UISlider powerUpgradedSlider;
	public UISlider torqueUpgradedSlider;
	public UISlider maxUpgradedSpeedSlider;
	public UISlider typeUpgradedSlider;
	
	/// <summary>
	/// Preview bars for the next level, shown only while the upgrade box is open.
	/// </summary>
	public UISlider powerUpgradeSlider;
	public UISlider torqueUpgradeSlider;
	public UISlider maxUpgradeSpeedSlider;
	public UISlider typeUpgradeSlider;
	
	public UIWidget selectButtonContainer;
	
	public UIWidget buyButtonContainer;
	public UILabel buyPriceLabel;
	
	public UIWidget upgradeButtonContainer;

	public UIWidget garageButtonContainer;
	
	public UIWidget carUpgradeContainer;
	public UILabel levelUpgradeFrom;
	public UILabel levelUpgradeTo;
	public UILabel upgradeCoinsValue;
	public UILabel levelValue;

	/// <summary>
	/// Stats of the shown car at the player's current level, rebuilt by setSheet; every button
	/// handler reads this.
	/// </summary>
	[HideInInspector] public CarsTags carProperties;



	#endregion

	#region GetterSetters

	/// <summary>
	/// Devuelve la instancia del manejador de la ficha de coches, en caso de que la escena en curso tenga esta ficha. Si no, devolverá null, dando un error y cancelando la ejecución.
	/// Uso: CarSheetController.Instance.<Método o variable a la que querer acceder>
	/// </summary>
	/// <value><c>Instance</c>.</value>
	public static CarSheetController Instance {
	    get
	    {
            // Logs but still returns null when no Awake has run yet, so the caller fails at its
            // own dereference.
            if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de CarSheetController hasta que no se haya hecho el Awake del gameobject que contiene el script de CarSheetController. Una causa probable es que se esté llamando a CarSheetController desde un método Awake.");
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
	/// <summary>
	/// Must run before show, because onShowFinish and the button handlers all read carProperties.
	/// </summary>
	public void setSheet(CarsTags properties)
	{

        _originalCarProperties = properties;
        // The car is read again from the car table by id and raised to the player's level, so the
        // record passed in is used only for the base bars.
        carProperties = getUpgradedCarProperties(properties.idcar);


		
		int maxPower  = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.power);
		int maxRpm    = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.rpm);
		int maxSpeed  = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.speed);
		
		// Tire grade as a bar fraction: pro 1, slicks 0.75, sport 0.5, urban 0.25, and any other
		// text falls back to 1. The same value feeds both tire bars, since upgrades never change
		// tires.
		float tireValue = 1;
		if(carProperties.tiretype == "pro")
            tireValue = 1;
        else if (carProperties.tiretype == "slicks")
            tireValue = 0.75f;
        else if (carProperties.tiretype == "sport")
            tireValue = 0.5f;
        else if (carProperties.tiretype == "urban")
            tireValue = 0.25f;
        else
            tireValue = 1;

        modelLabel.text = carProperties.model;

        powerLabel.text = carProperties.power.ToString() + " cc";
        torqueLabel.text = carProperties.rpm.ToString() + " rpm";
        maxSpeedLabel.text = carProperties.topspeed.ToString() + " km/h";
        typeLabel.text = carProperties.tiretype;

        buyPriceLabel.text = FDAdvanceController.getCarCost(carProperties.idcar).ToString();
        // Points depend only on car id and level; for example, car id 2 at level 3 gives 100*3 +
        // 20*3 = 360, out of a maximum of 380 at level 4.
        int carPoints = getCarPoints(carProperties.idcar, PlayerData.Instance.getCarLevel(carProperties.idcar));
        int maxCarPoints = getCarMaxPoints(carProperties.idcar);

        levelValue.text = carPoints.ToString() + "/" + maxCarPoints.ToString();

        // Dividing by the table-wide maximum keeps every bar between 0 and 1, because
        // getUpgradedCarProperties caps each stat at that maximum.
        powerUpgradedSlider.value = ((float)carProperties.power / (float)maxPower);
		torqueUpgradedSlider.value = ((float)carProperties.rpm) / ((float)maxRpm);
		maxUpgradedSpeedSlider.value = ((float)carProperties.topspeed) / ((float)maxSpeed);
		typeUpgradedSlider.value = tireValue;
		
		powerSlider.value = ((float)_originalCarProperties.power/(float)maxPower);
		torqueSlider.value = ((float)_originalCarProperties.rpm)/((float)maxRpm);
		maxSpeedSlider.value = ((float)_originalCarProperties.topspeed)/((float)maxSpeed);
		typeSlider.value = tireValue;


		
		// Owned cars (purchased == 1) get select and upgrade; any other value shows buy.
		selectButtonContainer.gameObject.SetActive(carProperties.purchased == 1);
		upgradeButtonContainer.gameObject.SetActive(carProperties.purchased == 1);
		buyButtonContainer.gameObject.SetActive(carProperties.purchased != 1);

        // Closes any upgrade box left open from a previously shown car.
        carUpgradeContainer.gameObject.SetActive(false);

        powerUpgradeSlider.gameObject.SetActive(false);
        torqueUpgradeSlider.gameObject.SetActive(false);
        maxUpgradeSpeedSlider.gameObject.SetActive(false);
        typeUpgradeSlider.gameObject.SetActive(false);

	}

	

 	
	
	/// <summary>
	/// Flags the car scene as quitting before loading the fixed scene by name.
	/// </summary>
	public void launchCSRScene(){
		CarSceneController.Instance.ApplicationIsQuiting = true;			
		Application.LoadLevel("LEVEL_1_0_0");
	}
	
	/// <summary>
	/// Buttons stay hidden while the panel slides in; onShowFinish brings back the ones that fit.
	/// </summary>
	public void show()
	{
		propertiesContainer.gameObject.SetActive(true);

		//ocultar por si venia del popup de unlock
		selectButtonContainer.gameObject.SetActive(false);
		upgradeButtonContainer.gameObject.SetActive(false);
		buyButtonContainer.gameObject.SetActive(false);
        carUpgradeContainer.gameObject.SetActive(false);

		TweenPosition tp = this.gameObject.GetComponent<TweenPosition>();
	    // Rewinding first lets the slide replay from its start each time the panel is shown.
	    tp.ResetToBeginning();
		tp.enabled = true;
		// NGUI finds the callback by method name, so renaming onShowFinish breaks this link.
		tp.SetOnFinished(new EventDelegate(this, "onShowFinish"));
		tp.PlayForward();
	}
	
	public void onSelectButtonClick()
	{
		GUISoundController.Instance.playButtonClickSound();
		GUIController.Instance.onSelectCarClick();
	}
	
	public void onBuyButtonClick()
	{
		GUISoundController.Instance.playButtonClickSound();
		// Hands the current car record to the unlock popup, which handles the purchase.
		UnlockPopupController.Instance.show(carProperties);
	}

    /// <summary>
    /// Opens the upgrade box, showing points now and after one more level, the cost of that level,
    /// and preview bars.
    /// </summary>
    public void onUpgradeButtonClick()
    {
        selectButtonContainer.gameObject.SetActive(false);
        upgradeButtonContainer.gameObject.SetActive(false);
        buyButtonContainer.gameObject.SetActive(false);
        
        carUpgradeContainer.gameObject.SetActive(true);

        int carPoints = getCarPoints(carProperties.idcar, PlayerData.Instance.getCarLevel(carProperties.idcar));
        // Level + 1 is the upgrade target; for example, car id 0 at level 1 shows 120 going to
        // 140.
        int upgradedCarPoints = getCarPoints(carProperties.idcar, PlayerData.Instance.getCarLevel(carProperties.idcar) + 1);

        upgradeCoinsValue.text = FDAdvanceController.getImprovementCarCost(carProperties.idcar, PlayerData.Instance.getCarLevel(carProperties.idcar) + 1).ToString();

        levelUpgradeFrom.text = carPoints.ToString();
        levelUpgradeTo.text = upgradedCarPoints.ToString();

        // Also overwrites the stat labels with next-level values; onBackFromUpgradeClick restores
        // them.
        showUpgradedProperties();
    }


    /// <summary>
    /// Undoes onUpgradeButtonClick: hides the preview, restores the buttons by ownership and
    /// restores the labels from carProperties.
    /// </summary>
    public void onBackFromUpgradeClick()
    {
        powerUpgradeSlider.gameObject.SetActive(false);
        torqueUpgradeSlider.gameObject.SetActive(false);
        maxUpgradeSpeedSlider.gameObject.SetActive(false);
        typeUpgradeSlider.gameObject.SetActive(false);

        carUpgradeContainer.gameObject.SetActive(false);

        selectButtonContainer.gameObject.SetActive(carProperties.purchased == 1);
        upgradeButtonContainer.gameObject.SetActive(carProperties.purchased == 1);
        buyButtonContainer.gameObject.SetActive(carProperties.purchased != 1);

        powerLabel.text = carProperties.power.ToString() + " cc";
        torqueLabel.text = carProperties.rpm.ToString() + " rpm";
        maxSpeedLabel.text = carProperties.topspeed.ToString() + " km/h";
        typeLabel.text = carProperties.tiretype;

    }

    /// <summary>
    /// Buys the next level when coins cover it; otherwise nothing happens and no message is shown.
    /// </summary>
    public void onBuyUpgradeButtonClick()
    {
        int upgradePrice = FDAdvanceController.getImprovementCarCost(carProperties.idcar, PlayerData.Instance.getCarLevel(carProperties.idcar) + 1);


        // Equal coins are enough: 500 coins buy a 500-coin upgrade and leave 0.
        if (upgradePrice <= PlayerData.Instance.coins)
        {
            PlayerData.Instance.coins -= upgradePrice;
            PlayerData.Instance.upgradeCarLevel(carProperties.idcar);
            // Points are recomputed after the level changes, so the leaderboard below receives the
            // new total.
            PlayerData.Instance.recalculateTotalPoints();
            CarListController.Instance.reloadCars();

            // The level is read after upgradeCarLevel, so the event names the new level.
            SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("GamePlay", "UpgradeCar", "Car_" + carProperties.idcar.ToString() + "_level_" + PlayerData.Instance.getCarLevel(carProperties.idcar).ToString());

            if (PlayerData.Instance.GPGSEnabled)
            {
                GPGSController.Instance.updatePointsLeaderboard(PlayerData.Instance.points);
            }
        }
    }
	
	#endregion
	
	#region Static public Functions
    /// <summary>
    /// Uses the level saved in PlayerData for this car.
    /// </summary>
    public static CarsTags getUpgradedCarProperties(int carIndex)
    {
        return getUpgradedCarProperties(carIndex, PlayerData.Instance.getCarLevel(carIndex));
    }

    /// <summary>
    /// Loads the base record for car index i under the key playerCar(i+1), then raises power, rpm
    /// and top speed per level, each capped at that stat's maximum across all cars.
    /// </summary>
    public static CarsTags getUpgradedCarProperties(int carIndex, int carLevel)
    {
        int maxPower = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.power);
        int maxRpm = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.rpm);
        int maxSpeed = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.speed);

        CarsTags upgradedCarProperties = DataManagerController.Instance.queryCars.getSpecCar("playerCar"+(carIndex+1).ToString());

        // A stat below 30% of the maximum grows by 20% of its base per level, otherwise by 10%,
        // and the result is truncated to int. Example: power 100 with max 500 is under 150, so
        // level 2 gives 100 + 2*20 = 140; base power 200 would give 200 + 2*20 = 240.
        if (upgradedCarProperties.power < maxPower * 0.3f)
            upgradedCarProperties.power = (int)Mathf.Min(upgradedCarProperties.power + (carLevel * (upgradedCarProperties.power * 0.2f)), maxPower);
        else
            upgradedCarProperties.power = (int)Mathf.Min(upgradedCarProperties.power + (carLevel * (upgradedCarProperties.power * 0.1f)), maxPower);

        if (upgradedCarProperties.rpm < maxRpm * 0.3)
            upgradedCarProperties.rpm = (int)Mathf.Min(upgradedCarProperties.rpm + (carLevel * (upgradedCarProperties.rpm * 0.2f)), maxRpm);
        else
            upgradedCarProperties.rpm = (int)Mathf.Min(upgradedCarProperties.rpm + (carLevel * (upgradedCarProperties.rpm * 0.1f)), maxRpm);

        if (upgradedCarProperties.topspeed < maxSpeed * 0.3)
            upgradedCarProperties.topspeed = (int)Mathf.Min(upgradedCarProperties.topspeed + (carLevel * (upgradedCarProperties.topspeed * 0.2f)), maxSpeed);
        else
            upgradedCarProperties.topspeed = (int)Mathf.Min(upgradedCarProperties.topspeed + (carLevel * (upgradedCarProperties.topspeed * 0.1f)), maxSpeed);

        // At level 0 the base values come back unchanged.
        return upgradedCarProperties; 
    }

	#endregion

	#region Private Functions
	
	
	/// <summary>
	/// Tween callback from show; fades in the buttons for an owned or an unowned car.
	/// </summary>
	void onShowFinish(){
		if( carProperties.purchased == 1)
		{			
			buyButtonContainer.gameObject.SetActive(false);

			selectButtonContainer.gameObject.SetActive(true);
			TweenAlpha ta = selectButtonContainer.gameObject.GetComponent<TweenAlpha>();
            ta.ResetToBeginning();
            ta.enabled = true;
			ta.PlayForward();
            
            upgradeButtonContainer.gameObject.SetActive(true);

            // Level 4 is the top level, matching getCarMaxPoints, so the upgrade button is
            // disabled from there on.
            upgradeButtonContainer.GetComponentInChildren<UIButton>().isEnabled = PlayerData.Instance.getCarLevel(carProperties.idcar) < 4;

			TweenAlpha ta2 = upgradeButtonContainer.gameObject.GetComponent<TweenAlpha>();
            ta2.ResetToBeginning();
			ta2.enabled = true;
			ta2.PlayForward();
		} else {
			//no comprado
			
			buyButtonContainer.gameObject.SetActive(true);
			
			selectButtonContainer.gameObject.SetActive(false);
			TweenAlpha ta2 = buyButtonContainer.gameObject.GetComponent<TweenAlpha>();
            ta2.ResetToBeginning();
			ta2.enabled = true;
			ta2.PlayForward();
			
		}
	
	}


    /// <summary>
    /// Previews the next level by filling the preview bars and writing next-level values into the
    /// stat labels.
    /// </summary>
    void showUpgradedProperties()
    {
        int maxPower = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.power);
        int maxRpm = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.rpm);
        int maxSpeed = DataManagerController.Instance.queryCars.getMaxValue(QueryCars.infotype.speed);

        powerUpgradeSlider.gameObject.SetActive(true);
        torqueUpgradeSlider.gameObject.SetActive(true);
        maxUpgradeSpeedSlider.gameObject.SetActive(true);
        typeUpgradeSlider.gameObject.SetActive(true);

        CarsTags upgradedCarProperties = getUpgradedCarProperties(carProperties.idcar, PlayerData.Instance.getCarLevel(carProperties.idcar) + 1);

        powerUpgradeSlider.value = ((float)upgradedCarProperties.power / (float)maxPower);
        torqueUpgradeSlider.value = ((float)upgradedCarProperties.rpm) / ((float)maxRpm);
        maxUpgradeSpeedSlider.value = ((float)upgradedCarProperties.topspeed) / ((float)maxSpeed);
        // Tires do not change with level, so the preview copies the base tire bar.
        typeUpgradeSlider.value = typeSlider.value;

        powerLabel.text = upgradedCarProperties.power.ToString() + " cc";
        torqueLabel.text = upgradedCarProperties.rpm.ToString() + " rpm";
        maxSpeedLabel.text = upgradedCarProperties.topspeed.ToString() + " km/h";
        typeLabel.text = upgradedCarProperties.tiretype;

    }


	
    /// <summary>
    /// 100 per car position plus 20 per level; car id 0 at level 0 gives 100.
    /// </summary>
    int getCarPoints(int carId, int level)
    {
        return 100 * (carId + 1) + (20 * level);
    }

    /// <summary>
    /// Level 4 is the highest level counted.
    /// </summary>
    int getCarMaxPoints(int carId)
    {
        return getCarPoints(carId, 4);
    }
	#endregion
}
