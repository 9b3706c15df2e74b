/*
 * Drives the whole menu scene through player commands and checks what it shows and what PlayerData
 * and the billing manager record, one test per feature. Each test calls start first to get a fresh
 * player, a new unpaid billing manager and a rebuilt scene. run feeds commands to Scene.command in
 * order, and the small helpers read back whether an object is active in the hierarchy, a label's
 * text, a slider's value or a button's enabled flag. Console output is captured so logged
 * analytics, sounds, URLs and levels can be asserted.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the scene as the example builds it and the commands a player types.
/// </summary>
public class JobTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test reads only the output written since
	/// its own start.
	/// </summary>
	StringWriter _output = new StringWriter();

	/// <summary>
	/// A new player, a new unpaid store and a fresh scene.
	/// </summary>
	void start()
	{
		RuleTests.freshPlayer();
		// Clears the cached singleton so AndroidInAppPurchaseManager.instance makes a new one with
		// an empty inventory, rather than keeping purchases from an earlier test.
		typeof(SA_Singleton<AndroidInAppPurchaseManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		AndroidInAppPurchaseManager.acceptPayments = false;
		// Must come before Scene.build so the scene's own log lines are captured too.
		Console.SetOut(_output);
		Scene.build();
	}

	static void run(params string[] commands)
	{
		foreach (string command in commands) Scene.command(command);
	}

	/// <summary>
	/// True only when the object and all its parents are active and it is not destroyed.
	/// </summary>
	static bool shown(string path) { return Scene.find(path).activeInHierarchy; }
	static string text(string path) { return Scene.find(path).GetComponent<UILabel>().text; }
	static float bar(string path) { return Scene.find("Cars/Sheet/Properties/" + path).GetComponent<UISlider>().value; }
	static bool enabled(string path) { return Scene.find(path).GetComponent<UIButton>().isEnabled; }

	[Fact]
	public void tappingACarSelectsItAndFillsTheSheet()
	{
		start();
		// The grid starts with 16 car rows, and car 0 starts selected because its Unselected
		// marker is hidden.
		Assert.Equal(16, Scene.find("Cars/Grid").transform.childCount);
		Assert.False(shown("Cars/Grid/0/Unselected"));

		run("tap Cars/Grid/2");
		Assert.True(shown("Cars/Grid/0/Unselected"));
		Assert.False(shown("Cars/Grid/2/Unselected"));
		Assert.True(shown("Cars/Grid/2/Locked"));
		Assert.Equal("Brisa 1.2", text("Cars/Sheet/Properties/Model"));
		Assert.True(shown("Cars/Sheet/Buy"));
	}

	[Fact]
	public void theCarSheetShowsStatsBarsPointsAndButtonsByOwnership()
	{
		start();
		// With no taps the sheet shows car 0, which is owned, so Select and Upgrade show and Buy
		// is hidden.
		Assert.Equal(new[] { "Pico 600", "100/180", "600 cc", "5000 rpm", "140 km/h", "urban" }, new[] {
			text("Cars/Sheet/Properties/Model"), text("Cars/Sheet/Properties/Points"), text("Cars/Sheet/Properties/Power"),
			text("Cars/Sheet/Properties/Torque"), text("Cars/Sheet/Properties/MaxSpeed"), text("Cars/Sheet/Properties/Type") });
		Assert.Equal(0.25f, bar("TypeBar"));
		Assert.True(shown("Cars/Sheet/Select") && shown("Cars/Sheet/Upgrade") && !shown("Cars/Sheet/Buy"));

		// Four upgrades take car 0 to its top level. The bars then expect power 600 and 1080 cc
		// and torque 7000 rpm, each over its own scale (5850, 9500). Upgrade is disabled at
		// 180/180 points.
		for (int level = 1; level <= 4; level++) PlayerData.Instance.upgradeCarLevel(0);
		run("tap Cars/Grid/0");
		Assert.Equal(600f / 5850, bar("PowerBar"), 4);
		Assert.Equal(1080f / 5850, bar("PowerUpgradedBar"), 4);
		Assert.Equal(7000f / 9500, bar("TorqueUpgradedBar"), 4);
		Assert.Equal("180/180", text("Cars/Sheet/Properties/Points"));
		Assert.False(enabled("Cars/Sheet/Upgrade/Button"));

		// Car 3 is locked, so only Buy shows, with its 3000 price.
		run("tap Cars/Grid/3");
		Assert.True(!shown("Cars/Sheet/Select") && !shown("Cars/Sheet/Upgrade") && shown("Cars/Sheet/Buy"));
		Assert.Equal("3000", text("Cars/Sheet/Buy/Price"));
	}

	[Fact]
	public void anUpgradeIsPreviewedRefusedWithoutCoinsAndBought()
	{
		start();
		// Opening the panel previews level 1 before anything is paid: points 100 to 120, 100
		// coins, 720 cc.
		run("Cars/Sheet onUpgradeButtonClick");
		Assert.Equal(new[] { "100", "120", "100", "720 cc" }, new[] {
			text("Cars/Sheet/UpgradePanel/From"), text("Cars/Sheet/UpgradePanel/To"), text("Cars/Sheet/UpgradePanel/Coins"), text("Cars/Sheet/Properties/Power") });
		Assert.True(shown("Cars/Sheet/Properties/PowerPreviewBar") && !shown("Cars/Sheet/Select"));

		// Without coins the buy does nothing, and going back restores the 600 cc figure.
		run("Cars/Sheet onBuyUpgradeButtonClick", "Cars/Sheet onBackFromUpgradeClick");
		Assert.Equal(0, PlayerData.Instance.getCarLevel(0));
		Assert.Equal("600 cc", text("Cars/Sheet/Properties/Power"));
		Assert.True(!shown("Cars/Sheet/UpgradePanel") && shown("Cars/Sheet/Select"));

		// 150 coins pay the 100-coin upgrade, leaving 50. GPGSEnabled sends the new 120 points to
		// the leaderboard, which GPGSController logs.
		PlayerData.Instance.coins = 150;
		PlayerData.Instance.GPGSEnabled = true;
		run("Cars/Sheet onUpgradeButtonClick", "Cars/Sheet onBuyUpgradeButtonClick");
		Assert.Equal(new[] { 1, 50, 120 }, new[] { PlayerData.Instance.getCarLevel(0), PlayerData.Instance.coins, PlayerData.Instance.points });
		Assert.Equal("120/180", text("Cars/Sheet/Properties/Points"));
		Assert.Contains("UpgradeCar / Car_0_level_1", _output.ToString());
		Assert.Contains("Leaderboard points submitted: 120", _output.ToString());
	}

	[Fact]
	public void aCarAndACircuitAreBoughtWithCoins()
	{
		start();
		// The fresh player cannot pay, so the first unlock click leaves the popup open and car 3
		// locked.
		run("tap Cars/Grid/3", "Cars/Sheet onBuyButtonClick", "Unlock onUnlockClick");
		Assert.True(shown("Unlock/Popup"));
		Assert.False(PlayerData.Instance.isCarUnlocked(3));

		// 6000 coins less the 3000 price leave 3000, and points rise to 500. The 3000 that remain
		// then pay circuit 2 exactly down to 0.
		PlayerData.Instance.coins = 6000;
		run("Unlock onUnlockClick");
		Assert.True(PlayerData.Instance.isCarUnlocked(3));
		Assert.Equal(new[] { 3000, 500 }, new[] { PlayerData.Instance.coins, PlayerData.Instance.points });
		Assert.False(shown("Unlock/Popup") || shown("Cars/Grid/3/Locked"));
		Assert.True(shown("Cars/Sheet/Select"));

		// Selecting the car moves on to the circuits; practice mode lists circuit 2 so it can be
		// tapped and bought.
		run("Cars/Sheet onSelectButtonClick", "Circuits/Sheet onPracticeModeClick", "tap Circuits/Practice/Grid/2", "Circuits/Sheet onBuyButtonClick");
		Assert.Equal(new[] { "Desierto Rojo", "3000" }, new[] { text("Unlock/Popup/Name"), text("Unlock/Popup/Price") });
		run("Unlock onUnlockClick");
		Assert.True(PlayerData.Instance.isTrackUnlocked(2));
		Assert.Equal(0, PlayerData.Instance.coins);
		Assert.False(shown("Circuits/Practice/Grid/2/Locked"));
	}

	[Fact]
	public void selectingACarOpensTheStoryCircuits()
	{
		start();
		// Car 1 is unlocked first so its Select button shows. Selecting hides the car list and
		// opens the story circuits, not practice.
		PlayerData.Instance.setCarUnlocked(1);
		run("tap Cars/Grid/1", "Cars/Sheet onSelectButtonClick");
		Assert.Equal(1, PlayerData.Instance.carSelected);
		Assert.False(shown("Cars"));
		Assert.True(shown("Circuits/Story") && shown("Circuits/Sheet/NormalSelected") && !shown("Circuits/Practice"));
		Assert.False(PlayerData.Instance.practiceMode);
		Assert.Contains("handleOnCircuitAnimationFinished", _output.ToString());
	}

	[Fact]
	public void theCarSceneLaunchesLevelOne()
	{
		start();
		run("Cars/Sheet launchCSRScene");
		Assert.Equal("LEVEL_1_0_0", Application.loadedLevelName);
		Assert.True(Scene.find("Data").GetComponent<CarSceneController>().ApplicationIsQuiting);
	}

	[Fact]
	public void theMissionListSelectsTheNextMissionAndLocksStartBelowItsPoints()
	{
		start();
		// With missions 0 to 2 done, the list should select mission 3 on circuit 2 and disable
		// Start, because the player's points are below what that mission needs.
		for (int id = 0; id < 3; id++) Missions.Instance.getMission(id).completed = true;
		run("Cars/Sheet onSelectButtonClick");
		Assert.Equal(16, Scene.find("Circuits/Story/Grid").transform.childCount);
		Assert.True(shown("Circuits/Story/Grid/3/Selected") && shown("Circuits/Story/Grid/0/Done"));
		Assert.Equal(new[] { 3, 2 }, new[] { PlayerData.Instance.missionSelected, PlayerData.Instance.circuitSelected });
		Assert.False(enabled("Circuits/Sheet/Select/Button"));
		Assert.True(shown("Circuits/Story/Unavailable"));

		// Tapping the finished mission 0 moves the selection off mission 3 and enables Start. The
		// image then shows that mission's circuit texture.
		run("tap Circuits/Story/Grid/0");
		Assert.False(shown("Circuits/Story/Grid/3/Selected"));
		Assert.True(enabled("Circuits/Sheet/Select/Button"));
		Assert.False(shown("Circuits/Story/Unavailable"));
		Assert.Equal("circuit0", Scene.find("Circuits/Story/Image").GetComponent<UITexture>().mainTexture.name);

		run("tap Circuits/Story/Grid/2");
		Assert.Equal("duel0", Scene.find("Circuits/Story/Image").GetComponent<UITexture>().mainTexture.name);

		// The second tab swaps the titles in the grid rows and moves the Selected marker to Tab1.
		run("Circuits/Story/Tab1 onTabClick");
		Assert.Equal("Night Rush", text("Circuits/Story/Grid/2/Title"));
		Assert.True(shown("Circuits/Story/Tab1/Selected") && !shown("Circuits/Story/Tab0/Selected"));
	}

	[Fact]
	public void thePracticeCircuitsListAndSelectCircuits()
	{
		start();
		run("Cars/Sheet onSelectButtonClick", "Circuits/Sheet onPracticeModeClick");
		Assert.True(PlayerData.Instance.practiceMode);
		Assert.True(shown("Circuits/Practice") && !shown("Circuits/Story"));
		// Practice mode lists 5 circuits and starts on circuit 0, which can be selected; circuit 3
		// is locked and costs 5000.
		Assert.Equal(5, Scene.find("Circuits/Practice/Grid").transform.childCount);
		Assert.True(shown("Circuits/Sheet/Select") && !shown("Circuits/Practice/Grid/0/Unselected"));

		run("tap Circuits/Practice/Grid/3");
		Assert.Equal(3, PlayerData.Instance.circuitSelected);
		Assert.True(shown("Circuits/Practice/Grid/0/Unselected") && !shown("Circuits/Practice/Grid/3/Unselected"));
		Assert.True(shown("Circuits/Sheet/Buy") && !shown("Circuits/Sheet/Select"));
		Assert.Equal("5000", text("Circuits/Sheet/Buy/Price"));
	}

	[Fact]
	public void startLoadsTheLevelOfTheModeAndMission()
	{
		start();
		PlayerData.Instance.setCarUnlocked(1);
		PlayerData.Instance.recalculateTotalPoints();
		// Each Start click loads a level named from the mode and mission. After tapping row 11,
		// the name stays LEVEL_0_0_3.
		run("Cars/Sheet onSelectButtonClick", "tap Circuits/Story/Grid/5", "tap Circuits/Sheet/Select/Button");
		Assert.Equal("LEVEL_1_0_1", Application.loadedLevelName);
		run("tap Circuits/Story/Grid/4", "tap Circuits/Sheet/Select/Button");
		Assert.Equal("LEVEL_0_0_3", Application.loadedLevelName);
		run("tap Circuits/Story/Grid/11", "tap Circuits/Sheet/Select/Button");
		Assert.Equal("LEVEL_0_0_3", Application.loadedLevelName);

		run("Circuits/Sheet onPracticeModeClick", "tap Circuits/Practice/Grid/0", "tap Circuits/Sheet/Select/Button");
		Assert.Equal("LEVEL_0_0_0", Application.loadedLevelName);
	}

	[Fact]
	public void theMissionInfoPopupTellsTheMissionAndStartsTheRace()
	{
		start();
		bool started = false;
		// Removed again at the end so it does not stay on the static event for later tests.
		MissionInfoPopupController.StartRaceClicked onStart = () => started = true;
		MissionInfoPopupController.OnStartRaceClicked += onStart;

		run("MissionInfo show");
		Assert.True(shown("MissionInfo/Popup"));
		Assert.StartsWith("Chrono:", text("MissionInfo/Popup/Text"));
		// The open popup pauses the game with timeScale 0; closing it sets timeScale back to 1.
		Assert.Equal(0, Time.timeScale);
		run("MissionInfo onCloseClick");
		Assert.False(shown("MissionInfo/Popup"));
		Assert.Equal(1, Time.timeScale);

		PlayerData.Instance.missionSelected = 1;
		run("MissionInfo show");
		Assert.StartsWith("Race:", text("MissionInfo/Popup/Text"));
		run("MissionInfo onCloseClick");
		PlayerData.Instance.missionSelected = 2;
		run("MissionInfo show");
		Assert.StartsWith("Duel:", text("MissionInfo/Popup/Text"));
		run("MissionInfo onStartClick");
		MissionInfoPopupController.OnStartRaceClicked -= onStart;
		Assert.True(started);
		Assert.False(shown("MissionInfo/Popup"));
	}

	[Fact]
	public void unlockAllIsRefusedUnpaidThenBoughtAndRestored()
	{
		start();
		// With payments refused the tap buys nothing, and the offer stays shown and enabled.
		run("tap GUI/SpecialOffer");
		Assert.False(PlayerData.Instance.unlockAllPurchased);
		Assert.True(shown("GUI/SpecialOffer") && enabled("GUI/SpecialOffer"));

		// acceptPayments lets the purchase succeed a frame later. Every car and circuit unlocks,
		// giving 13600 points and freeing circuit 4 in the open practice list.
		AndroidInAppPurchaseManager.acceptPayments = true;
		run("Cars/Sheet onSelectButtonClick", "Circuits/Sheet onPracticeModeClick", "tap GUI/SpecialOffer");
		Assert.True(PlayerData.Instance.unlockAllPurchased);
		Assert.False(shown("GUI/SpecialOffer"));
		Assert.Equal(13600, PlayerData.Instance.points);
		Assert.True(PlayerData.Instance.isCarUnlocked(15) && PlayerData.Instance.isTrackUnlocked(4));
		Assert.Equal(5, Scene.find("Circuits/Practice/Grid").transform.childCount);
		Assert.False(shown("Circuits/Practice/Grid/4/Locked"));

		// The billing manager is not reset here, so its inventory still owns the unlock-all
		// purchase. The rebuilt scene should restore it to the fresh player.
		RuleTests.freshPlayer();
		Scene.build();
		Assert.True(PlayerData.Instance.unlockAllPurchased);
		Assert.False(shown("GUI/SpecialOffer") || shown("Cars/Grid/15/Locked"));
	}

	[Fact]
	public void aCoinPackIsRefusedUnpaidThenBoughtAndConsumed()
	{
		start();
		run("MoreCoins showBuyCoinsWindow");
		// The buy window lists 6 packs; pack 1 gives 10000 coins for 2.99 €.
		Assert.Equal(6, Scene.find("MoreCoins/Popup/Buy/Grid").transform.childCount);
		Assert.Equal(new[] { "10000", "2.99 €" }, new[] { text("MoreCoins/Popup/Buy/Grid/1/Coins"), text("MoreCoins/Popup/Buy/Grid/1/Price") });

		run("tap MoreCoins/Popup/Buy/Grid/1");
		Assert.Equal(0, PlayerData.Instance.coins);
		Assert.True(enabled("MoreCoins/Popup/Buy/Grid/5"));

		AndroidInAppPurchaseManager.acceptPayments = true;
		run("tap MoreCoins/Popup/Buy/Grid/1");
		Assert.Equal(10000, PlayerData.Instance.coins);
		// The coin pack is consumed after it pays, so the inventory holds no purchase.
		Assert.Empty(AndroidInAppPurchaseManager.instance.inventory.purchases);
	}

	[Fact]
	public void aRewardedVideoPaysOneHundredCoins()
	{
		start();
		run("MoreCoins showFreeCoinsWindow");
		Assert.Equal("x100", text("MoreCoins/Popup/Free/VideoReward"));
		// A video that ends without the player's click must pay nothing; only onWatchVideoClick
		// leads to the 100-coin reward.
		InitHeyZap.AdRequest(InitHeyZap.AdsType.RewardedVideo, "rewarded-video-gold", false);
		Assert.Equal(0, PlayerData.Instance.coins);

		run("MoreCoins onWatchVideoClick");
		Assert.Equal(100, PlayerData.Instance.coins);
		Assert.True(shown("Reward/Popup"));
	}

	[Fact]
	public void theMoreCoinsPopupShowsOneWindowAtATime()
	{
		start();
		Assert.False(shown("MoreCoins/Popup"));
		string[] windows = { "FreeOrBuy", "Free", "Install", "Buy" };
		string[][] steps = { new[] { "show", "FreeOrBuy" }, new[] { "showFreeCoinsWindow", "Free" }, new[] { "showInstallGamesWindow", "Install" },
			new[] { "showBuyCoinsWindow", "Buy" }, new[] { "showFreeOrBuyCoinsWindow", "FreeOrBuy" } };
		// After each call exactly one of the four windows is active, and it is the one named.
		foreach (string[] step in steps)
		{
			run("MoreCoins " + step[0]);
			Assert.Equal(step[1], Array.Find(windows, w => shown("MoreCoins/Popup/" + w)));
			Assert.Single(windows, w => shown("MoreCoins/Popup/" + w));
		}
		run("MoreCoins hide");
		Assert.False(shown("MoreCoins/Popup"));
	}

	[Fact]
	public void anInstalledGamePaysOneHundredCoinsOnce()
	{
		// Binding port 0 lets the system pick a free port, which is released at once for the
		// server to take.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = RewardsServer.start(port);
		// Sends every WWW request of the scene to this local server. The finally block clears the
		// variable and stops the server so later tests are not redirected.
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
		try
		{
			start();
			run("MoreCoins showInstallGamesWindow");
			// Row 1 should be Tiny Farm with a 100-coin reward. Its icon texture is named after
			// the file in the image URL.
			Assert.Equal(3, Scene.find("MoreCoins/Popup/Install/Grid").transform.childCount);
			Assert.Equal(new[] { "Tiny Farm", "x100" }, new[] { text("MoreCoins/Popup/Install/Grid/1/Title"), text("MoreCoins/Popup/Install/Grid/1/Reward") });
			Assert.Equal("tinyfarm.png", Scene.find("MoreCoins/Popup/Install/Grid/1/Icon").GetComponent<UITexture>().mainTexture.name);

			run("tap MoreCoins/Popup/Install/Grid/1");
			Assert.Contains("Application.OpenURL: market://details?id=com.example.tinyfarm", _output.ToString());
			Assert.Equal(100, PlayerData.Instance.coins);
			Assert.True(shown("Reward/Popup"));

			// A second tap on the same game pays nothing more, so the coins stay at 100 and the
			// reward popup stays hidden.
			run("Reward hide", "tap MoreCoins/Popup/Install/Grid/1");
			Assert.Equal(100, PlayerData.Instance.coins);
			Assert.False(shown("Reward/Popup"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WWW_SERVER", null);
			server.Stop();
		}
	}

	[Fact]
	public void aButtonClickPlaysTheClickSound()
	{
		start();
		run("Data playButtonClickSound");
		Assert.Contains("Sound: click", _output.ToString());
	}
}
