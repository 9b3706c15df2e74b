// The start: plays the host's part. It builds the menu scene that a scene file would hold, then takes
// the player's taps as typed commands, one a line, and prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Builds the scene once, then reads commands until standard input ends and ReadLine returns
	/// null.
	/// </summary>
	public static void Main()
	{
		Scene.build();
		Console.WriteLine("Commands: show | tap <path> | <path> <method>");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A failing command prints its exception and the loop goes on, so one bad path or
			// method name does not end the session.
			try { Scene.command(line); }
			catch (Exception e) { Console.WriteLine("Exception: " + e); }
		}
	}
}

/// <summary>
/// Holds the one live scene and the console commands that act on it. build lays out the objects,
/// command finds them by path and drives them, and settle runs frames after each.
/// </summary>
public static class Scene
{
	/// <summary>
	/// The current scene's top object: find and show start here, and build destroys the previous
	/// one before replacing it.
	/// </summary>
	public static GameObject root;

	/// <summary>
	/// Builds the scene under an inactive root with the fields an inspector would set, activates it so
	/// every script wakes as in a loaded scene, and runs its frames. An earlier scene is destroyed.
	/// </summary>
	public static void build()
	{
		if (root != null) UnityEngine.Object.Destroy(root);
		root = new GameObject("Root");
		// Kept inactive while the fields are filled in, so no script's Awake runs until every
		// reference it reads is set. Activating the root at the end wakes them all together.
		root.SetActive(false);
		// Row templates sit under this separate object, which is never activated, so the templates
		// never wake and show never prints them. Clones made from them into the active grids do
		// wake.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		GameObject data = add(root, "Data");
		data.AddComponent<DataManagerController>();
		data.AddComponent<CarSceneController>();
		data.AddComponent<GUISoundController>().buttonClickSound = new AudioClip { name = "click" };

		// Cars panel: the list and the car sheet.
		GameObject cars = add(root, "Cars");
		CarListController carList = cars.AddComponent<CarListController>();
		carList.scrollView = cars.AddComponent<UIScrollView>();
		carList.carsGrid = add<UIGrid>(cars, "Grid");
		// Sixteen thumbnails, named car0 to car15. CarListController picks one by idcar.
		carList.carThumbnails = textures("car", 16);
		// Row template, cloned once per car. Each clone's UIButton gets its click handler in
		// CarListController.
		carList.carBlock = add(prefabs, "Car");
		carList.carBlock.AddComponent<UIButton>();
		CarThumbController carThumb = carList.carBlock.AddComponent<CarThumbController>();
		carThumb.unselectedBackground = add<UISprite>(carList.carBlock, "Unselected");
		carThumb.carTexture = add<UITexture>(carList.carBlock, "Texture");
		carThumb.newTexture = add<UITexture>(carList.carBlock, "New");
		carThumb.lockedTexture = add<UITexture>(carList.carBlock, "Locked");

		GameObject sheet = add(cars, "Sheet");
		sheet.AddComponent<TweenPosition>();
		CarSheetController carSheet = sheet.AddComponent<CarSheetController>();
		carSheet.propertiesContainer = add<UIWidget>(sheet, "Properties");
		GameObject properties = carSheet.propertiesContainer.gameObject;
		carSheet.modelLabel = add<UILabel>(properties, "Model");
		carSheet.levelValue = add<UILabel>(properties, "Points");
		carSheet.powerLabel = add<UILabel>(properties, "Power");
		carSheet.powerSlider = add<UISlider>(properties, "PowerBar");
		carSheet.powerUpgradedSlider = add<UISlider>(properties, "PowerUpgradedBar");
		carSheet.powerUpgradeSlider = add<UISlider>(properties, "PowerPreviewBar");
		carSheet.torqueLabel = add<UILabel>(properties, "Torque");
		carSheet.torqueSlider = add<UISlider>(properties, "TorqueBar");
		carSheet.torqueUpgradedSlider = add<UISlider>(properties, "TorqueUpgradedBar");
		carSheet.torqueUpgradeSlider = add<UISlider>(properties, "TorquePreviewBar");
		carSheet.maxSpeedLabel = add<UILabel>(properties, "MaxSpeed");
		carSheet.maxSpeedSlider = add<UISlider>(properties, "MaxSpeedBar");
		carSheet.maxUpgradedSpeedSlider = add<UISlider>(properties, "MaxSpeedUpgradedBar");
		carSheet.maxUpgradeSpeedSlider = add<UISlider>(properties, "MaxSpeedPreviewBar");
		carSheet.typeLabel = add<UILabel>(properties, "Type");
		carSheet.typeSlider = add<UISlider>(properties, "TypeBar");
		carSheet.typeUpgradedSlider = add<UISlider>(properties, "TypeUpgradedBar");
		carSheet.typeUpgradeSlider = add<UISlider>(properties, "TypePreviewBar");
		carSheet.selectButtonContainer = add<UIWidget>(sheet, "Select");
		carSheet.buyButtonContainer = add<UIWidget>(sheet, "Buy");
		carSheet.buyPriceLabel = add<UILabel>(carSheet.buyButtonContainer.gameObject, "Price");
		carSheet.upgradeButtonContainer = add<UIWidget>(sheet, "Upgrade");
		// Each of the three containers gets a fade tween and a child named Button. Buy already
		// holds Price, so its Button is its second child, which the legacy store wiring below
		// depends on.
		foreach (UIWidget container in new[] { carSheet.selectButtonContainer, carSheet.buyButtonContainer, carSheet.upgradeButtonContainer })
		{
			container.gameObject.AddComponent<TweenAlpha>();
			add<UIButton>(container.gameObject, "Button");
		}
		carSheet.carUpgradeContainer = add<UIWidget>(sheet, "UpgradePanel");
		carSheet.levelUpgradeFrom = add<UILabel>(carSheet.carUpgradeContainer.gameObject, "From");
		carSheet.levelUpgradeTo = add<UILabel>(carSheet.carUpgradeContainer.gameObject, "To");
		carSheet.upgradeCoinsValue = add<UILabel>(carSheet.carUpgradeContainer.gameObject, "Coins");

		// Circuits panel: the circuit sheet, the story missions and the practice circuits.
		GameObject circuits = add(root, "Circuits");
		circuits.AddComponent<TweenPosition>();
		CircuitListController circuitList = circuits.AddComponent<CircuitListController>();
		CircuitSheetController circuitSheet = add<CircuitSheetController>(circuits, "Sheet");
		circuitSheet.selectButtonContainer = add<UIWidget>(circuitSheet.gameObject, "Select");
		circuitSheet.selectButton = add<UIButton>(circuitSheet.selectButtonContainer.gameObject, "Button");
		circuitSheet.buyButtonContainer = add<UIWidget>(circuitSheet.gameObject, "Buy");
		circuitSheet.buyPriceLabel = add<UILabel>(circuitSheet.buyButtonContainer.gameObject, "Price");
		circuitSheet.normalModeButtonSelected = add<UIButton>(circuitSheet.gameObject, "NormalSelected");
		circuitSheet.normalModeButtonUnselected = add<UIButton>(circuitSheet.gameObject, "Normal");
		circuitSheet.practiceModeButtonSelected = add<UIButton>(circuitSheet.gameObject, "PracticeSelected");
		circuitSheet.practiceModeButtonUnselected = add<UIButton>(circuitSheet.gameObject, "Practice");

		// The story list hangs under the circuits panel, beside the sheet rather than inside it;
		// the sheet only keeps a reference to it.
		circuitSheet.historyModeContainer = add<UIWidget>(circuits, "Story");
		GameObject story = circuitSheet.historyModeContainer.gameObject;
		CircuitMissionsController missions = story.AddComponent<CircuitMissionsController>();
		missions.scrollView = story.AddComponent<UIScrollView>();
		missions.tabs = new List<CircuitMissionTab>();
		// Four mission tabs, with tabIndex 0 to 3, kept in the same order in missions.tabs.
		for (int i = 0; i < 4; i++)
		{
			CircuitMissionTab tab = add<CircuitMissionTab>(story, "Tab" + i);
			tab.tabIndex = i;
			tab.selectedBackground = add<UITexture>(tab.gameObject, "Selected");
			missions.tabs.Add(tab);
		}
		missions.missionsGrid = add<UIGrid>(story, "Grid");
		missions.circuitImage = add<UITexture>(story, "Image");
		missions.missionUnavailableContainer = add<UIWidget>(story, "Unavailable");
		// The sheet's select button starts the race; the missions list turns it off below the points required.
		missions.startButton = circuitSheet.selectButton;
		// Wired by method name, so EventDelegate looks up onStartButtonClick on circuitSheet when
		// the button fires. Renaming that method breaks the link without a compile error.
		circuitSheet.selectButton.onClick.Add(new EventDelegate(circuitSheet, "onStartButtonClick"));
		// One list of five thumbnails, circuit0 to circuit4, shared by the mission list and the
		// practice list.
		missions.circuitThumbnails = circuitList.circuitThumbnails = textures("circuit", 5);
		missions.duelCircuitThumbnails = textures("duel", 4);
		missions.missionRow = add(prefabs, "Mission");
		missions.missionRow.AddComponent<UIButton>();
		CircuitMissionItem missionItem = missions.missionRow.AddComponent<CircuitMissionItem>();
		missionItem.titleLabel = add<UILabel>(missions.missionRow, "Title");
		missionItem.levelAvailableLabel = add<UILabel>(missions.missionRow, "Available");
		missionItem.levelUnavailableLabel = add<UILabel>(missions.missionRow, "Unavailable");
		missionItem.chronoTexture = add<UITexture>(missions.missionRow, "Chrono");
		missionItem.raceTexture = add<UITexture>(missions.missionRow, "Race");
		missionItem.duelTexture = add<UITexture>(missions.missionRow, "Duel");
		missionItem.selectedBackground = add<UISprite>(missions.missionRow, "Selected");
		// Hidden in the template, so every cloned mission row starts with its selected background
		// hidden.
		missionItem.selectedBackground.gameObject.SetActive(false);
		missionItem.checkDoneTexture = add<UITexture>(missions.missionRow, "Done");

		circuitSheet.quickModeContainer = add<UIWidget>(circuits, "Practice");
		circuitList.scrollView = circuitSheet.quickModeContainer.gameObject.AddComponent<UIScrollView>();
		circuitList.circuitsGrid = add<UIGrid>(circuitSheet.quickModeContainer.gameObject, "Grid");
		circuitList.circuitBlock = add(prefabs, "Circuit");
		circuitList.circuitBlock.AddComponent<UIButton>();
		CircuitThumbController circuitThumb = circuitList.circuitBlock.AddComponent<CircuitThumbController>();
		circuitThumb.unselectedBackground = add<UISprite>(circuitList.circuitBlock, "Unselected");
		circuitThumb.circuitTexture = add<UITexture>(circuitList.circuitBlock, "Texture");
		circuitThumb.newTexture = add<UITexture>(circuitList.circuitBlock, "New");
		circuitThumb.lockedTexture = add<UITexture>(circuitList.circuitBlock, "Locked");

		// Menu controller and store, after the panels they point at.
		GUIController gui = add<GUIController>(root, "GUI");
		gui.carsPanel = cars;
		gui.circuitsPanel = circuits;
		gui.SpecialOfferButton = add<UIButton>(gui.gameObject, "SpecialOffer");
		IAPControllerNew iap = add<IAPControllerNew>(root, "IAP");
		// A tap on the special offer runs iap's onUnlockAllButtonClick.
		gui.SpecialOfferButton.onClick.Add(new EventDelegate(iap, "onUnlockAllButtonClick"));
		// The store lists the game's products: unlock-all, and the coin packs at the prices of IAPControllerNew's comments.
		AndroidInAppPurchaseManager.instance.listProducts(iap.unlockAllSKU, "Unlock everything", "1.99",
			iap.coins2500SKU, "2500 coins", "0.99", iap.coins10000SKU, "10000 coins", "2.99", iap.coins25000SKU, "25000 coins", "4.99",
			iap.coins50000SKU, "50000 coins", "9.99", iap.coins100000SKU, "100000 coins", "19.99", iap.coins500000SKU, "500000 coins", "49.99");
		// The legacy store controller gets the same special offer button and the car sheet's
		// select and buy buttons.
		IAPController iapLegacy = add<IAPController>(root, "IAPLegacy");
		iapLegacy.unlockButton = gui.SpecialOfferButton;
		// Select holds only its Button, at child 0.
		iapLegacy.selectCarButton = carSheet.selectButtonContainer.transform.GetChild(0).GetComponent<UIButton>();
		// Buy holds Price first and Button second, so child 1 is its button. Adding a child ahead
		// of Price would shift this.
		iapLegacy.buyCarButton = carSheet.buyButtonContainer.transform.GetChild(1).GetComponent<UIButton>();

		// Popups, each with its popup as first child.
		MissionInfoPopupController missionInfo = add<MissionInfoPopupController>(root, "MissionInfo");
		// The label ends up at MissionInfo/Popup/Text, keeping the popup as the controller's first
		// child.
		missionInfo.InfoMissiontext = add<UILabel>(add(missionInfo.gameObject, "Popup"), "Text");
		missionInfo.InfoMissiontext.gameObject.AddComponent<UILocalize>();

		UnlockPopupController unlock = add<UnlockPopupController>(root, "Unlock");
		GameObject unlockPopup = add(unlock.gameObject, "Popup");
		unlock.nameLabel = add<UILabel>(unlockPopup, "Name");
		unlock.priceLabel = add<UILabel>(unlockPopup, "Price");

		MoreCoinsPopupController moreCoins = add<MoreCoinsPopupController>(root, "MoreCoins");
		GameObject popup = add(moreCoins.gameObject, "Popup");
		moreCoins.freeOrBuyContainer = add<UIWidget>(popup, "FreeOrBuy");
		moreCoins.freeContainer = add<UIWidget>(popup, "Free");
		moreCoins.videoRewardLabel = add<UILabel>(moreCoins.freeContainer.gameObject, "VideoReward");
		moreCoins.installRewardLabel = add<UILabel>(moreCoins.freeContainer.gameObject, "InstallReward");
		moreCoins.installContainer = add<UIWidget>(popup, "Install");
		moreCoins.installScrollView = moreCoins.installContainer.gameObject.AddComponent<UIScrollView>();
		moreCoins.installGrid = add<UIGrid>(moreCoins.installContainer.gameObject, "Grid");
		moreCoins.buyContainer = add<UIWidget>(popup, "Buy");
		moreCoins.buyScrollView = moreCoins.buyContainer.gameObject.AddComponent<UIScrollView>();
		moreCoins.buyGrid = add<UIGrid>(moreCoins.buyContainer.gameObject, "Grid");
		// The six coin packs, from smallest to largest. The unlock-all SKU is left out, so the
		// coins window lists packs only.
		moreCoins.SKUs = new List<string> { iap.coins2500SKU, iap.coins10000SKU, iap.coins25000SKU, iap.coins50000SKU, iap.coins100000SKU, iap.coins500000SKU };

		moreCoins.installGamePrefab = add(prefabs, "Game");
		InstallGameItem game = moreCoins.installGamePrefab.AddComponent<InstallGameItem>();
		game.iconTexture = add<UITexture>(moreCoins.installGamePrefab, "Icon");
		game.titleLabel = add<UILabel>(moreCoins.installGamePrefab, "Title");
		game.rewardLabel = add<UILabel>(moreCoins.installGamePrefab, "Reward");
		// The template's button is wired to its own row script's click handler.
		moreCoins.installGamePrefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(game, "onGameClick"));

		moreCoins.buyItemPrefab = add(prefabs, "Pack");
		BuyCoinsItem pack = moreCoins.buyItemPrefab.AddComponent<BuyCoinsItem>();
		pack.coinsLabel = add<UILabel>(moreCoins.buyItemPrefab, "Coins");
		pack.priceLabel = add<UILabel>(moreCoins.buyItemPrefab, "Price");
		moreCoins.buyItemPrefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(pack, "onItemClick"));

		RewardPopupController reward = add<RewardPopupController>(root, "Reward");
		// The reward popup shows a fixed x100.
		add<UILabel>(add(reward.gameObject, "Popup"), "Coins").text = "x100";

		// Activating the root runs Awake on the scripts in the tree. settle then runs frames so
		// that Start methods and coroutines, such as the car grid rebuild, finish before the
		// prompt returns.
		root.SetActive(true);
		settle();
	}

	/// <summary>
	/// "show" prints the screen; "tap path" taps the button there; "path method" runs what a button
	/// there is wired to. Frames then run until nothing waits.
	/// </summary>
	public static void command(string line)
	{
		// Empty entries are dropped, so extra spaces between words are ignored: "tap  Cars/Sheet"
		// still gives two words.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 1 && words[0] == "show")
		{
			// The player's totals are printed before the tree.
			Console.WriteLine("Coins: " + PlayerData.Instance.coins + "  Points: " + PlayerData.Instance.points);
			show(root, "");
		}
		else if (words.Length == 2)
		{
			string path = (words[0] == "tap") ? words[1] : words[0];
			GameObject target = find(path);
			// The method form sends words[1] by SendMessage with no further checks. The tap form
			// refuses an object with no UIButton, or one hidden in the hierarchy, and otherwise
			// sends OnClick the way a real tap would.
			if (target == null) Console.WriteLine("Nothing at " + path);
			else if (words[0] != "tap") target.SendMessage(words[1]);
			else if (target.GetComponent<UIButton>() == null || !target.activeInHierarchy) Console.WriteLine("No button on screen at " + path);
			else target.SendMessage("OnClick");
		}
		else if (words.Length > 0) Console.WriteLine("Commands: show | tap <path> | <path> <method>");
		// Runs after every command, even an unknown or empty one, so the command's effects are in
		// place before the next show.
		settle();
	}

	/// <summary>
	/// A path of names from the root; a number stands for a child's index, as for the rows of a grid.
	/// </summary>
	public static GameObject find(string path)
	{
		// Paths start below the root: "Cars/Sheet" is the root's child Cars, then its child Sheet.
		Transform found = root.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = null;
			int index;
			// The first child with that exact name wins, so among siblings with the same name only
			// the first can be reached by name.
			for (int i = 0; next == null && i < found.childCount; i++)
				if (found.GetChild(i).gameObject.name == name) next = found.GetChild(i);
			// A segment is read as an index only when no name matches it. "Cars/Grid/2" picks the
			// grid's third row, but a child actually named 2 would win over that.
			if (next == null && int.TryParse(name, out index) && index >= 0 && index < found.childCount) next = found.GetChild(index);
			// Any segment that matches nothing ends the search with null.
			if (next == null) return null;
			found = next;
		}
		return found.gameObject;
	}

	public static void settle()
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Runs frames while Host reports pending work, capped at five seconds so a coroutine that
		// keeps waiting cannot hold the prompt forever. The 1 ms sleep lets time-based waits
		// advance.
		while (Host.pending && clock.ElapsedMilliseconds < 5000)
		{
			Host.RunFrame();
			Thread.Sleep(1);
		}
	}

	static void show(GameObject go, string indent)
	{
		// Inactive objects and everything under them are left out, so the print matches what is on
		// screen.
		if (!go.activeInHierarchy) return;
		string line = indent + go.name;
		UILabel label = go.GetComponent<UILabel>();
		UISlider slider = go.GetComponent<UISlider>();
		UITexture texture = go.GetComponent<UITexture>();
		UIButton button = go.GetComponent<UIButton>();
		if (label != null) line += " \"" + label.text + "\"";
		// For example, a slider at 0.5 prints as " 0.50".
		if (slider != null) line += " " + slider.value.ToString("0.00");
		if (texture != null && texture.mainTexture != null) line += " [" + texture.mainTexture.name + "]";
		if (button != null) line += button.isEnabled ? " (button)" : " (button, disabled)";
		Console.WriteLine(line);
		// Children print in order, two spaces deeper per level.
		for (int i = 0; i < go.transform.childCount; i++)
			show(go.transform.GetChild(i).gameObject, indent + "  ");
	}

	static GameObject add(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// Parented after creation. Under an inactive parent, the new object stays inactive in the
		// hierarchy until that parent is activated.
		go.transform.parent = parent.transform;
		return go;
	}

	static T add<T>(GameObject parent, string name) where T : Component, new()
	{
		// Creates the named child and returns the component added to it, so the caller keeps the
		// script rather than the object.
		return add(parent, name).AddComponent<T>();
	}

	static List<Texture2D> textures(string name, int count)
	{
		List<Texture2D> list = new List<Texture2D>();
		// Names run from name0 to name(count-1): textures("duel", 4) gives duel0 to duel3, and
		// show prints these names for UITextures.
		for (int i = 0; i < count; i++) list.Add(new Texture2D { name = name + i });
		return list;
	}
}
