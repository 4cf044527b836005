/*
 * Rule and edge-case tests that build on GameTest, so each test gets a freshly started game with
 * its own PlayerPrefs file and captured console output. Most tests call Play() first, then drive
 * the game with text commands or by setting controller and component fields directly. They then
 * check score, UI texts, multipliers, achievement flags and transforms. Because GameTest runs
 * tests one at a time, static state such as GameSavingAndLoading and KongregateAPI lists can be
 * asserted without interference.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the game's features rest on.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void UpdateScoreRefusesOutsideTheGameAndBelowZeroAndMultipliesOnlyGains()
	{
		// Before Play() the game is not in play, so even a gain is refused and the score stays at
		// its starting 0.0001.
		Assert.False(controller.UpdateScore(5));
		Assert.Equal(0.0001, controller.score);
		Play();
		// -1 would leave the score below zero and is refused, while -0.0001 lands exactly on zero
		// and is accepted, so zero itself is allowed.
		Assert.False(controller.UpdateScore(-1));
		Assert.True(controller.UpdateScore(-0.0001));
		Assert.Equal(0, controller.score);
		controller.hashingRateMultiplier = 2;
		// With the multiplier at 2, the gain of 1 adds 2 and the loss of 1 removes only 1, leaving
		// 0 + 2 - 1 = 1.
		Assert.True(controller.UpdateScore(1));
		Assert.True(controller.UpdateScore(-1));
		Assert.Equal(1, controller.score);
	}

	[Fact]
	public void NotEnoughBitcoinsRefusesEveryPurchase()
	{
		Play();
		// Info is blanked before each command, so the refusal text must come from that command,
		// and the score must stay at 0.0001 every time.
		foreach (string command in new[] { "mouse", "buy CPU", "speed CPU", "hash CPU" })
		{
			Find<UnityEngine.UI.Text>("Info").text = "";
			Do(command);
			Assert.Equal("NOT ENOUGH BITCOINS.", Info);
			Assert.Equal(0.0001, controller.score);
		}
		// After the refusals, the CPU speed level still reads 1 and no CPU miner has appeared.
		Assert.Equal("1", game.spawners["CPU"].speedLevelText.text);
		Assert.Empty(Miners("CPU"));
	}

	[Fact]
	public void UnitCostsFitTheirEndsAndAFullPoolRefuses()
	{
		Play();
		controller.score = 1e7;
		UnitSpawner cpu = game.spawners["CPU"];
		Assert.Equal("0.40", cpu.costText.text);
		// SpawnUnit is called directly to reach 199 units quickly; the cost text then shows the
		// price of the 200th unit.
		for (int i = 0; i < 199; i++)
			cpu.SpawnUnit();
		Assert.Equal("20,000.00", cpu.costText.text);
		Do("buy CPU");
		Assert.Equal("200", cpu.currentUnitsText.text);
		double score = controller.score;
		// The 201st purchase hits the 200-unit pool limit and must neither add a unit nor change
		// the score by more than 1.
		Do("buy CPU");
		Assert.Equal("Can't create more of these miners.\n<i>SYSTEM OVERLOADED.</i>", Info);
		Assert.Equal(200, cpu.currentUnits);
		Assert.Equal(score, controller.score, 1.0);
	}

	[Fact]
	public void UpgradesClimbToTheTopLevelsAndStop()
	{
		Play();
		controller.score = 1e6;
		UnitSpawner cpu = game.spawners["CPU"];
		double score = controller.score;
		for (int i = 0; i < 9; i++)
			Do("speed CPU");
		// Nine speed upgrades take the level from 1 to 10 and cost 1.2 * 13425 = 16110 in total,
		// checked to six decimal places.
		Assert.Equal(score - 1.2 * 13425, controller.score, 6);
		Assert.Equal(0.5f, cpu.currentPeriod);
		Assert.Equal(25, cpu.currentPower, 5);
		Assert.Equal("Maximum speed level reached.", Info);
		Do("info CPU speed");
		Assert.Equal("CPU speed, level 10.", Find<UnityEngine.UI.Text>("Tooltip").text);
		for (int i = 0; i < 9; i++)
			Do("hash CPU");
		Assert.Equal(200, cpu.currentRate, 5);
		Assert.Equal(40, cpu.currentPower, 5);
		score = controller.score;
		// With both upgrades at level 10, neither command charges anything, and Info holds the
		// message from the later hash command.
		Do("speed CPU", "hash CPU");
		Assert.Equal("Maximum hashing rate level reached.", Info);
		Assert.Equal(score, controller.score);
		for (int i = 0; i < 9; i++)
			Do("mouse");
		// Nine mouse upgrades reach level 10, where the cost text becomes "-" and a tenth attempt
		// is refused.
		Assert.Equal(1000, game.upgrader.currentRate, 6);
		Assert.Equal("-", game.upgrader.costText.text);
		Do("mouse");
		Assert.Equal("Maximum level reached.\nCannot upgrade anymore.", Info);
		Assert.Equal("10", game.upgrader.hashingLevelText.text);
	}

	[Fact]
	public void PricesAreFormattedInMillionsAndBillions()
	{
		Play();
		Assert.Equal("125.00 M", game.spawners["CloudComputing"].costText.text);
		Do("info CloudComputing hash");
		Assert.Equal("CloudComputing hashing rate, level 1.\n<i>12.50 Billion MHash/s\n1.56 Billion BTC</i>", Find<UnityEngine.UI.Text>("Tooltip").text);
		Do("info MiningPool");
		Assert.EndsWith("125.00 Million MHash/s</i>", Find<UnityEngine.UI.Text>("Tooltip").text);
	}

	[Fact]
	public void StoreItemsHaveTheirPricesAndMultipliers()
	{
		string[] prices = { "Already bought. Select to activate.", "85 Million BTC", "3.5 Billion BTC", "150 Billion BTC", "9,900 Billion BTC", "98,765.43 Billion BTC" };
		float[] hashing = { 1, 1, 1.25f, 2, 1.25f, 3 }, power = { 1, 1, 1, 3, 0.01f, 0.75f };
		StoreManager store = game.store;
		GeneralInfo info = Part<GeneralInfo>();
		controller.score = 1e15;
		for (int i = 0; i < Game.items.Length; i++)
		{
			store.ShowDescription(Game.items[i]);
			Assert.EndsWith(prices[i] + "</i>", store.description.text);
			store.buyAndActivate(Game.items[i]);
			// The multipliers match each item's own values rather than a running product, so
			// activating an item replaces the previous item's effect.
			Assert.Equal(hashing[i], controller.hashingRateMultiplier);
			Assert.Equal(power[i], controller.powerRatingMultiplier);
			Assert.Equal(hashing[i], info.hashingRateMultiplier);
			Assert.Equal(power[i], info.powerRatingMultiplier);
		}
		Assert.Equal(1e15 - 85e6 - 3.5e9 - 1.5e11 - 9.9e12 - 98765432100000, controller.score, 1.0);
		// After the last item is activated, the core colour changes within one 0.02 s step and its
		// red channel stays at or below 0.61.
		Color before = game.core.GetComponent<Renderer>().material.color;
		Do("wait 0.02");
		Color after = game.core.GetComponent<Renderer>().material.color;
		Assert.NotEqual(before, after);
		Assert.InRange(after.r, 0, 0.61f);
		// GoldenCore was already bought in the loop, so this call activates it again and the core
		// settles on a fixed colour.
		store.buyAndActivate("GoldenCore");
		Do("wait 0.02");
		Assert.Equal((Color)new Color32(40, 40, 2, 255), game.core.GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void KredsPurchasesGoToKongregateAndStayUnpaid()
	{
		Play();
		// The Kreds route only queues a request with KongregateAPI; the item stays unbought and
		// the current core stays BitcoinCore.
		Do("menu", "wait 1", "store", "wait 1", "kreds GoldenCore");
		Assert.Equal("1.25x hashing rate.\n<i>Buy with Kreds</i>", game.store.description.text);
		Assert.Equal(new[] { "GoldenCore" }, KongregateAPI.purchaseRequests);
		Assert.False(GameSavingAndLoading.storeItemBought["GoldenCore"]);
		Do("look GoldenCore");
		Assert.EndsWith("<i>3.5 Billion BTC</i>", game.store.description.text);
		Assert.Equal("BitcoinCore", GameSavingAndLoading.currentCore);
	}

	[Fact]
	public void AchievementsUnlockAtTheirThresholds()
	{
		AchievementsManager manager = Part<AchievementsManager>();
		double[][] thresholds = { new[] { 100, 1e4, 1e6, 1e9, 1e10 }, new[] { 100, 1e4, 1e5 }, new[] { 1e3, 1e6, 1e9, 1e10, 1e11 }, new[] { 1e3, 1e6, 1e7, 1e8, 1e9 } };
		string[] names = { "Bitcoin", "Efficiency", "HashingRate", "PowerRating" };
		for (int n = 0; n < names.Length; n++)
		{
			for (int i = 0; i < thresholds[n].Length; i++)
			{
				// Each level is tested at 99.9% of its threshold, where it must stay locked, and
				// then at the threshold, where it must unlock; for example, Bitcoin at 99.9 leaves
				// Bitcoin1 locked and 100 unlocks it.
				foreach (double value in new[] { thresholds[n][i] * 0.999, thresholds[n][i] })
				{
					// The other three stats are zeroed, so only the category under test can unlock
					// anything.
					manager.bitcoins = n == 0 ? value : 0;
					manager.efficiency = n == 1 ? value : 0;
					manager.hashingRate = n == 2 ? value : 0;
					manager.powerRating = n == 3 ? value : 0;
					manager.CheckAchievements();
					Assert.Equal(value == thresholds[n][i], Unlocked(names[n] + (i + 1)));
				}
			}
		}
		// At 99 of every miner kind, none of the amount achievements unlock; at 100, all six
		// unlock at once.
		manager.CPUAmmount = manager.GPUAmmount = manager.FPGAAmmount = manager.ASICAmmount = manager.MPAmmount = manager.CCAmmount = 99;
		manager.CheckAchievements();
		Assert.False(Unlocked("CPUAmmount1") || Unlocked("CCAmmount1"));
		manager.CPUAmmount = manager.GPUAmmount = manager.FPGAAmmount = manager.ASICAmmount = manager.MPAmmount = manager.CCAmmount = 100;
		manager.CheckAchievements();
		Assert.True(Unlocked("CPUAmmount1") && Unlocked("GPUAmmount1") && Unlocked("FPGAAmmount1") && Unlocked("ASICAmmount1") && Unlocked("MPAmmount1") && Unlocked("CCAmmount1"));
		// With the other five kinds still at 100, the counts total 999 and then 1000, and
		// TotalMiners unlocks only at the second.
		manager.CPUAmmount = 499;
		manager.CheckAchievements();
		Assert.False(Unlocked("TotalMiners"));
		manager.CPUAmmount = 500;
		manager.CheckAchievements();
		Assert.True(Unlocked("TotalMiners"));
	}

	bool Unlocked(string name)
	{
		AchievementsManager manager = Part<AchievementsManager>();
		// Achievements are looked up by image name, and the matching index is read from the
		// parallel unlocked flags.
		return manager.unlocked[manager.achievements.FindIndex(image => image.name == name)];
	}

	[Fact]
	public void TheCombinedMinerStartsOnlyAboveItsThreshold()
	{
		CombinedMiner combinedMiner = game.spawners["CPU"].combinedMiner;
		// A rate of exactly 500000000 is not enough; one more starts the combined miner, even
		// without Play().
		combinedMiner.combinedMinerHashingRate = 500000000;
		Do("wait 1");
		Assert.False(combinedMiner.active);
		combinedMiner.combinedMinerHashingRate = 500000001;
		Do("wait 1");
		Assert.True(combinedMiner.active);
	}

	[Fact]
	public void IdleTimeoutCountsOnlyTimeInPlay()
	{
		Play();
		Do("wait 18.9");
		Assert.Equal("gameplay", Game.CameraState());
		// Thirty seconds in the menu would exceed the 18.9 s already shown to be safe, yet the
		// camera stays in gameplay afterwards.
		Do("menu", "wait 30", "continue", "wait 1");
		Assert.Equal("gameplay", Game.CameraState());
		Do("wait 19.5");
		Assert.Equal("Overview", Game.CameraState());
	}

	[Fact]
	public void TipsFollowTheScoreStagesOneAtATime()
	{
		Play();
		Do("wait 1.1");
		TipsManager tips = Part<TipsManager>();
		double[] stages = { 0.05, 0.42, 5.0, 6.0 };
		int[] firstTip = { 2, 3, 4, 6 };
		for (int s = 0; s < stages.Length; s++)
		{
			// Just below each stage the tip stays off even after 1.1 s; at the stage it turns on
			// within a single 0.02 s step.
			controller.score = stages[s] - 0.001;
			Do("wait 1.1");
			Assert.False(tips.tips[firstTip[s]].enabled);
			controller.score = stages[s];
			Do("wait 0.02");
			Assert.True(tips.tips[firstTip[s]].enabled);
		}
		Assert.True(tips.tips[5].enabled);
	}

	[Fact]
	public void MinersLungeOrbitAndAnimateWithTheirPeriod()
	{
		Play();
		controller.score = 1e6;
		// With particles off, the lunge still starts at the hit point, outside the core's 3-wide box.
		Do("particles", "buy ASIC", "buy CPU", "buy GPU");
		Transform asic = Miners("ASIC")[0].transform, cpu = Miners("CPU")[0].transform;
		UnitMovement lunging = asic.GetComponent<UnitMovement>();
		// The loop waits at most 110 steps of 0.02 s (2.2 s) for the ASIC to finish its lunge,
		// then checks it stopped between the core's edge and half a unit inside its orbit.
		for (int i = 0; i < 110 && lunging.enabled; i++)
			Do("wait 0.02");
		Assert.False(lunging.enabled);
		Assert.True(asic.position.magnitude < lunging.radio - 0.5f && asic.position.magnitude > 1.5f);
		Vector3 orbit = cpu.position;
		Do("wait 0.6");
		Assert.True(lunging.enabled);
		Assert.Equal(lunging.radio, asic.position.magnitude, 3);
		Assert.Equal(cpu.GetComponent<UnitMovement>().radio, cpu.position.magnitude, 3);
		Assert.NotEqual(orbit, cpu.position);
		Animator animator = Miners("GPU")[0].GetComponent<Animator>();
		Assert.Equal(0.5f, animator.speed);
		Do("speed GPU", "wait 0.02");
		// The GPU animator runs at 0.5, which is 1/2, at level 1; after one speed upgrade it
		// expects 1/(2 - 1.5/9), about 0.545.
		Assert.Equal(1 / (2 - 1.5f / 9), animator.speed, 5);
	}
}
