/*
 * Checks three game rules: how car upgrades raise power, rpm and top speed; how missions are
 * looked up and which one comes next as missions are completed; and how many coins each shop pack
 * grants. PlayerData and Missions are singletons, so tests that depend on them first reset both
 * through freshPlayer and run one at a time.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	/// <summary>
	/// A new player and new missions, as at the game's first start.
	/// </summary>
	internal static void freshPlayer()
	{
		// The fields are private, so reflection is needed to null them; this drops upgraded car
		// levels or completed missions left by an earlier test.
		typeof(PlayerData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Missions).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void upgradedPropertiesGrowByTwentyOrTenPercentUpToTheMaximum()
	{
		freshPlayer();
		new GameObject().AddComponent<DataManagerController>();

		// Car 0: power 600 is under 30 % of the top 5850, so it grows 20 % a level; rpm and speed 10 %.
		CarsTags car = CarSheetController.getUpgradedCarProperties(0, 2);
		// Power is 600 + 2 × 120 = 840: each level adds 20 % of the base, not of the previous
		// level, which would give 864.
		Assert.Equal(new[] { 840, 6000, 168 }, new[] { car.power, car.rpm, car.topspeed });
		// A second identical call gives the same value, so the upgrades do not build up across
		// calls.
		Assert.Equal(840, CarSheetController.getUpgradedCarProperties(0, 2).power);
		Assert.Equal("urban", car.tiretype);

		CarsTags top = CarSheetController.getUpgradedCarProperties(15, 1);
		// Car 15 already has the top power, so its properties stay at the maximum of 5850.
		Assert.Equal(new[] { 5850, 9500, 320 }, new[] { top.power, top.rpm, top.topspeed });

		PlayerData.Instance.upgradeCarLevel(0);
		// Without a level argument, the player's stored level is used; one upgrade gives 600 + 120
		// = 720.
		Assert.Equal(720, CarSheetController.getUpgradedCarProperties(0).power);
	}

	[Fact]
	public void missionsFollowTheLevelRulesAndTheCompletedOnes()
	{
		freshPlayer();
		Missions missions = Missions.Instance;
		Assert.Equal(64, missions.missions.Count);

		Mission duel = missions.getMission(5);
		Assert.Equal(new object[] { Mission.Type.Duel, 1, 200, "Mountain Rush" }, new object[] { duel.type, duel.circuitId, duel.levelRequired, duel.title });
		Mission race = missions.getMission(4);
		Assert.Equal(new object[] { Mission.Type.Race, 3 }, new object[] { race.type, race.circuitId });
		Assert.Equal(Mission.Type.Chrono, missions.getMission(15).type);
		Assert.Equal(17, missions.getMission(1, 1, 0).id);
		Assert.Equal(440, missions.getMission(17).levelRequired);
		Assert.All(missions.getMissionsForPhase(1, 0), m => Assert.Equal(1, m.phaseNumber));

		// With nothing completed, the next mission is the first one, and the phase is 0.
		Assert.Same(missions.getMission(0), missions.getNextMission());
		Assert.Equal(0, missions.getCurrentPhase());
		for (int id = 0; id <= 16; id++) missions.getMission(id).completed = true;
		Assert.Same(missions.getMission(17), missions.getNextMission());
		Assert.Equal(1, missions.getCurrentPhase());
		Assert.Equal(15, missions.getCurrentLevel());
		Assert.Equal(0, missions.getCurrentWorld());

		foreach (Mission mission in missions.missions) mission.completed = true;
		// Once every mission is completed, the next mission stays the last one, id 63.
		Assert.Same(missions.getMission(63), missions.getNextMission());
	}

	[Fact]
	public void eachCoinPackGivesItsCoins()
	{
		GameObject go = new GameObject();
		// Unity runs Awake only once the object is active, so the component's startup code never
		// runs here.
		go.SetActive(false);
		IAPControllerNew iap = go.AddComponent<IAPControllerNew>();

		// The unlock-all pack and an unknown SKU both give 0 coins.
		Assert.Equal(new[] { 2500, 10000, 25000, 50000, 100000, 500000, 0, 0 }, new[] {
			iap.getCoinsForSKU(iap.coins2500SKU), iap.getCoinsForSKU(iap.coins10000SKU), iap.getCoinsForSKU(iap.coins25000SKU),
			iap.getCoinsForSKU(iap.coins50000SKU), iap.getCoinsForSKU(iap.coins100000SKU), iap.getCoinsForSKU(iap.coins500000SKU),
			iap.getCoinsForSKU(iap.unlockAllSKU), iap.getCoinsForSKU("unknown") });
	}
}
