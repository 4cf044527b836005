/*
 * Checks the game end to end by sending text commands through Do, which returns what was printed
 * while they ran, and then reading the controller's fields, UI components, the PlayerPrefs file at
 * prefs and the printed log. Facts begin with the game already started at the main menu, as the
 * first one shows without sending any command, and those that need a running game call Play first.
 * A "wait" command advances by the given seconds, so timed behaviour is checked by waiting just
 * short of or just past the expected moment. Many facts set controller.score directly to afford
 * what they buy.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, from the first start to the scene moving.
/// </summary>
public class FeatureTests : GameTest
{
	[Fact]
	public void StartShowsTheLoadingScreenThenTheMainMenu()
	{
		// Both loading-screen lines must already be in Output before any command is sent, so
		// startup alone shows and hides the screen.
		Assert.Contains("Loading Screen: shown", Output);
		Assert.Contains("Loading Screen: hidden", Output);
		Assert.True(Shown("Main Menu"));
		Assert.Equal("Main Menu", Game.CameraState());
		Assert.Equal(0.1f, controller.music.volume);
		Assert.Equal("pickaxe", Cursor.texture.name);
		Assert.Equal(1, KongregateAPI.stats["GameLoaded"]);
		Assert.True(controller.newGameButton.activeSelf);
		Assert.False(Find<Button>("Continue").interactable);
	}

	[Fact]
	public void NewGameGoesToGameplayAndSavesAtOnce()
	{
		Do("new");
		// The file is read before any wait, so the save has to happen within the same command that
		// starts the new game.
		Assert.Contains("int gameStarted=1", File.ReadAllText(prefs));
		Assert.False(Shown("HUD"));
		// The HUD is still hidden right after "new" and must appear within 0.9 seconds.
		Do("wait 0.9");
		Assert.True(Shown("HUD") && Shown("Overview"));
		Assert.Equal("gameplay", Game.CameraState());
		Assert.Contains("sound: transition", Output);
		Assert.False(controller.newGameButton.activeSelf);
		Assert.True(controller.resetGameButton.activeSelf);
		Assert.True(Find<Button>("Continue").interactable);
		Assert.Equal(0.25f, controller.music.volume);
		Assert.False(Part<TipsManager>().background.enabled);
		Do("wait 2");
		Assert.True(Part<TipsManager>().background.enabled);
	}

	[Fact]
	public void ALaterRunContinuesTheSavedGame()
	{
		Play();
		controller.score = 5e9;
		// Buys two GPUs, upgrades GPU speed, MiningPool hashing and the click, buys GoldenCore in
		// the store, then waits 30 seconds, past the 28.1 seconds by which the autosave fact finds
		// the file written.
		Do("buy GPU", "buy GPU", "speed GPU", "hash MiningPool", "mouse", "menu", "wait 1", "store", "wait 1", "core GoldenCore", "wait 30");
		double score = controller.score;
		// Start is called again to begin a later run within the same fact, so the assertions after
		// Continue pass only if the state comes back from what was saved.
		game.Start();
		Assert.False(controller.newGameButton.activeSelf);
		Do("continue", "wait 1");
		Assert.True(controller.gameRunning);
		// The tolerance of 1000 allows for mining between the autosave and the moment the score
		// was read.
		Assert.Equal(score, controller.score, 1000.0);
		Assert.Equal(2, Miners("GPU").Count);
		Assert.Equal("2", game.spawners["GPU"].currentUnitsText.text);
		// Worked: 55 * 4 - 50 * 2 = 120, times 50 is 6000 and times 1.2 is 7200, with two GPUs
		// owned and one GPU speed upgrade bought.
		Assert.Equal(1.2 * (55 * 4 - 50 * 2) * 50, game.spawners["GPU"].periodUpgradeCost, 3);
		Assert.Equal("2", game.spawners["MiningPool"].hashingLevelText.text);
		Assert.Equal(120, game.upgrader.currentRate, 6);
		Assert.Equal("GoldenCore", GameSavingAndLoading.currentCore);
		// GoldenCore, bought before the restart, must still be active and give its multiplier of
		// 1.25.
		Assert.Equal(1.25f, controller.hashingRateMultiplier);
		Assert.Equal((Color)new Color32(40, 40, 2, 255), game.core.GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void ClickingTheCoreMines()
	{
		Play();
		double before = controller.score;
		string printed = Do("click");
		// A click at level 1 adds 0.01, checked to nine decimals.
		Assert.Equal(before + 0.01, controller.score, 9);
		Assert.Contains("sound: pick", printed);
		Assert.Contains("particles: Mouse Click Sparks x1", printed);
		// The click sent with 10 10 must neither play the pick sound nor change the score.
		Assert.DoesNotContain("pick", Do("click 10 10"));
		Assert.Equal(before + 0.01, controller.score, 9);
	}

	[Fact]
	public void TheClickUpgradeChargesAndRaisesTheRate()
	{
		Play();
		controller.score = 100;
		Do("mouse");
		// The score goes from 100 to 99, so the first click upgrade costs 1, and the next one is
		// priced at 224.00.
		Assert.Equal(99, controller.score, 6);
		Assert.Equal("2", game.upgrader.hashingLevelText.text);
		Assert.Equal("224.00", game.upgrader.costText.text);
		Assert.Equal("Mouse hashing rate upgraded to level 2.", Info);
		Do("click");
		// After the upgrade a click adds 0.12, against 0.01 at level 1.
		Assert.Equal(99.12, controller.score, 6);
	}

	[Fact]
	public void EachKindOfMinerCanBeBought()
	{
		Play();
		controller.score = 1e10;
		foreach (string kind in Game.kinds)
		{
			UnitSpawner spawner = game.spawners[kind];
			double before = controller.score;
			Do("buy " + kind);
			// The tolerance is one percent of the kind's minimum cost.
			Assert.Equal(before - spawner.minCost, controller.score, spawner.minCost * 0.01);
			Assert.Equal("1", spawner.currentUnitsText.text);
			Assert.Single(Miners(kind));
			// MiningPool and CloudComputing are counted under the tags MP and CC; the other kinds
			// are counted under their own names.
			string tag = kind == "MiningPool" ? "MP" : kind == "CloudComputing" ? "CC" : kind;
			Assert.Equal(1, GameSavingAndLoading.minerAmmount[tag]);
			Assert.Equal(1, spawner.combinedMiner.ammount[tag]);
		}
		AchievementsManager achievements = Part<AchievementsManager>();
		// One of each of the six kinds sums to 6 across the achievement counters.
		Assert.Equal(6, achievements.CPUAmmount + achievements.GPUAmmount + achievements.FPGAAmmount + achievements.ASICAmmount + achievements.MPAmmount + achievements.CCAmmount);
		Assert.Equal("1.80", game.spawners["CPU"].costText.text);
	}

	[Fact]
	public void ASpeedUpgradeShortensThePeriodOfEveryMinerOfItsKind()
	{
		Play();
		controller.score = 1000;
		Do("buy CPU");
		double before = controller.score;
		Do("speed CPU", "buy CPU");
		// Worked: the speed upgrade costs 6 and the second CPU 1.80, so the score falls by 7.8,
		// within 0.03.
		Assert.Equal(before - 6 - 1.8, controller.score, 0.03);
		foreach (GameObject miner in Miners("CPU"))
			Assert.Equal(2 - 1.5f / 9, miner.GetComponent<UnitStat>().period, 5);
		Assert.Equal("Speed upgraded to level 2", Info);
		Do("info CPU speed");
		Assert.Equal("CPU speed, level 2.\n<i>Period: 1.67 seconds\n144.00 BTC</i>", Find<Text>("Tooltip").text);
	}

	[Fact]
	public void AHashingUpgradeRaisesTheRateOfEveryMinerOfItsKind()
	{
		Play();
		controller.score = 1e6;
		double before = controller.score;
		Do("hash FPGA", "buy FPGA");
		// Worked: 12,500 for the FPGA hashing upgrade plus 1,000 for the FPGA itself, taken from
		// one million.
		Assert.Equal(before - 12500 - 1000, controller.score, 0.01);
		Assert.Equal(100000, Miners("FPGA")[0].GetComponent<UnitStat>().hashingRate, 3);
		Assert.Equal(100000, game.spawners["FPGA"].combinedMiner.hashingRate["FPGA"], 3);
		Do("info FPGA hash");
		Assert.Equal("FPGA hashing rate, level 2.\n<i>150,000.00 MHash/s\n300,000.00 BTC</i>", Find<Text>("Tooltip").text);
	}

	[Fact]
	public void MinersMineByThemselves()
	{
		Play();
		controller.score = 1;
		Do("buy CPU");
		double before = controller.score;
		string printed = Do("wait 2.1");
		// Each CPU strike is expected to add 0.02, so after 2.1 seconds the gain divided by 0.02
		// must be a whole number of at least one.
		double strikes = (controller.score - before) / 0.02;
		Assert.True(strikes >= 1);
		Assert.Equal(Math.Round(strikes), strikes, 6);
		Assert.Contains("particles: Sparks", printed);
		Assert.Contains("particles: Thunder Attack", printed);
		// The attack particles face the way their miner faces.
		Transform miner = Miners("CPU")[0].transform;
		Transform attack = Array.Find(miner.gameObject.GetComponentsInChildren<ParticleSystem>(), p => p.name == "Thunder Attack(Clone)").transform;
		Vector3 forward = new Vector3(0, 0, 1);
		// Comparing where each rotation sends +z, rather than the quaternions themselves, ignores
		// roll about that axis and the fact that q and -q are the same rotation.
		Assert.True((miner.rotation * forward - attack.rotation * forward).magnitude < 1e-4f);
	}

	[Fact]
	public void TheCombinedMinerMinesForItsKindsAndHiddenMinersSwitchOff()
	{
		Play();
		controller.score = 1e15;
		for (int i = 0; i < 12; i++)
			Do("buy CloudComputing", "buy CPU");
		Do("wait 1.1");
		CombinedMiner combinedMiner = game.spawners["CPU"].combinedMiner;
		Assert.True(combinedMiner.active);
		// Count x rate / period of each kind at level 1: 6.25e9 (a float) and 20 MHash every 2 s
		double rate = 12 * (double)6.25e9f / 2 + 12 * 20 / 2;
		// Worked: 12 * 6.25e9 / 2 = 3.75e10 plus 12 * 20 / 2 = 120; the cast through float makes
		// the first term match a rate stored as a float.
		Assert.Equal(rate, combinedMiner.combinedMinerHashingRate, 3);
		double before = controller.score;
		Do("wait 1");
		// One more second is expected to add rate / 1000, about 3.75e7, within 10,000.
		Assert.Equal(rate / 1000, controller.score - before, 1e4);
		// Miners must find only 10 of the 12 CloudComputing miners, while the rate above still
		// counts all 12.
		Assert.Equal(10, Miners("CloudComputing").Count);
	}

	[Fact]
	public void TheScoreTextScalesToMillionsAndBillions()
	{
		// Worked: 2.5e12 reads as 2,500.000 Billion, so billions are not carried into a larger
		// unit, and -3 reads as 0.000.
		double[] scores = { 999999.5, 2.5e6, 2.5e12, -3 };
		string[] texts = { "999,999.500 BTC", "2.500 Million BTC", "2,500.000 Billion BTC", "0.000 BTC" };
		for (int i = 0; i < scores.Length; i++)
		{
			controller.score = scores[i];
			Do("wait 0.02", "wait 0.02");
			Assert.Equal(texts[i], controller.scoreText.text);
		}
	}

	[Fact]
	public void StatsShowTheTotalsAndFeedTheAchievements()
	{
		Play();
		controller.score = 1e6;
		Do("buy CPU", "buy CPU", "buy GPU", "stats");
		// Worked: two CPUs at 20 MHash/s and 10 W each, as the CPU tooltip gives them, plus one
		// GPU make 1,040 MHash/s and 60 W, so the GPU adds 1,000 and 40, and 1040 / 60 = 17.333.
		Assert.Equal("Hashing rate: 1,040 MHash/s\nPower rating: 60 W\nEfficiency: 17.333", Info);
		Assert.Equal(1040 / 60.0, Part<AchievementsManager>().efficiency, 9);
		Assert.Equal(60, Part<AchievementsManager>().powerRating);
	}

	[Fact]
	public void TooltipsDescribeTheButtons()
	{
		Play();
		Do("info CPU");
		Text tooltip = Find<Text>("Tooltip");
		Assert.Equal("A CPU miner.\n<i>Speed: 2.00 s   PR: 10.00 W\n20.00 MHash/s</i>", tooltip.text);
		Assert.Equal(12, tooltip.fontSize);
		Do("info mouse");
		Assert.Equal("Upgrade the hashing rate of your clicks.", tooltip.text);
	}

	[Fact]
	public void TipsShowAfterANewGameAndAClickHidesThem()
	{
		Play();
		TipsManager tips = Part<TipsManager>();
		Do("wait 1.1");
		// By 1.1 seconds after Play, the background and the first two tips must all be on.
		Assert.True(tips.background.enabled && tips.tips[0].enabled && tips.tips[1].enabled);
		Do("wait 1", "click");
		Assert.False(tips.background.enabled || tips.tips[0].enabled);
	}

	[Fact]
	public void AnAchievementIsUnlockedShownAndSent()
	{
		Play();
		controller.score = 99.995;
		// A click of 0.01 lifts the score to 100.005, which must unlock Bitcoin1.
		string printed = Do("click");
		Image bitcoin1 = Find<Image>("Bitcoin1");
		Assert.Equal(new Color(255, 255, 255, 255), bitcoin1.color);
		Image popup = Find<Image>("Achievement Popup");
		Assert.Same(bitcoin1.sprite, popup.sprite);
		Assert.True(popup.GetComponent<Animator>().GetBool("Show"));
		Assert.Contains("sound: achievement", printed);
		Assert.Equal(1, KongregateAPI.stats["Bitcoin1"]);
		Assert.Single(Part<AchievementsManager>().unlocked.FindAll(u => u));
		Do("wait 3.5");
		Assert.False(popup.GetComponent<Animator>().GetBool("Show"));
		Assert.Contains("Bitcoin1: shown, colour (255, 255, 255, 255)", Do("menu", "wait 1", "achievements"));
		Assert.True(Shown("Achievements"));
	}

	[Fact]
	public void TheStoreBuysAndActivatesCores()
	{
		Play();
		Do("menu", "wait 1", "store", "wait 1");
		controller.score = 1e8;
		Do("look ClassicCore");
		Assert.Equal("Classic black and white core.\n<i>85 Million BTC</i>", game.store.description.text);
		Do("core ClassicCore");
		// Worked: ClassicCore's price of 85 million taken from 1e8 leaves 1.5e7.
		Assert.Equal(1.5e7, controller.score, 6);
		Assert.Equal((Color)new Color32(20, 20, 20, 255), game.core.GetComponent<Renderer>().material.color);
		Assert.True(GameSavingAndLoading.storeItemBought["ClassicCore"]);
		Do("look ClassicCore");
		Assert.EndsWith("<i>Already bought. Select to activate.</i>", game.store.description.text);
		// The bare "look" clears the description, and selecting BitcoinCore charges nothing, as
		// the unchanged 1.5e7 below shows.
		Do("look", "core BitcoinCore");
		Assert.Equal("", game.store.description.text);
		Assert.Equal("BitcoinCore", GameSavingAndLoading.currentCore);
		Assert.Equal(1.5e7, controller.score, 6);
		Do("core GoldenCore");
		// With 1.5e7 left, GoldenCore cannot be bought, and the game stays stopped while the store
		// is open.
		Assert.Equal("NOT ENOUGH BITCOINS.", game.store.description.text);
		Assert.False(controller.gameRunning);
	}

	[Fact]
	public void IdleShowsTheOverviewAndAClickReturns()
	{
		Play();
		// Twenty idle seconds move the camera to the overview, make the grid scroll ten times
		// faster and lower the music from 0.25 to 0.15.
		Do("wait 20");
		Assert.Equal("Overview", Game.CameraState());
		Assert.False(Shown("HUD"));
		Assert.Equal(-0.01f, controller.grid.GetComponent<ScrollGrid>().speed);
		Assert.Equal(0.15f, controller.music.volume);
		Do("click", "wait 1");
		Assert.Equal("gameplay", Game.CameraState());
		Assert.True(Shown("HUD"));
		Assert.Equal(-0.001f, controller.grid.GetComponent<ScrollGrid>().speed);
		Assert.Equal(0.25f, controller.music.volume);
	}

	[Fact]
	public void TheMenuButtonAndEscapeGoToTheMainMenu()
	{
		Play();
		Do("menu", "wait 1");
		Assert.True(Shown("Main Menu") && !Shown("HUD"));
		Assert.False(controller.gameRunning);
		Do("continue", "wait 1", "esc", "wait 1");
		Assert.True(Shown("Main Menu"));
		Assert.Equal("Main Menu", Game.CameraState());
	}

	[Fact]
	public void TheGameSavesItselfEveryIntervalWithASpinner()
	{
		Play();
		controller.score = 5e6;
		// 28.1 seconds is enough for the autosave, and a score of 5e6 is written as 5 millions.
		Do("wait 28.1");
		Assert.Contains("float millionsOfBitcoins=5\n", File.ReadAllText(prefs));
		Assert.True(controller.spinner.enabled);
		Do("wait 1");
		Assert.False(controller.spinner.enabled);
	}

	[Fact]
	public void ResetWritesTheDefaultsAndReloadsTheScenes()
	{
		Play();
		controller.score = 100;
		Do("buy CPU", "menu", "wait 1", "reset");
		GameObject popup = Find<Image>("Reset Popup").gameObject;
		Assert.True(popup.activeSelf);
		Do("reset no");
		Assert.False(popup.activeSelf);
		Controller old = controller;
		Do("reset", "reset yes");
		// The loading screen appears within one 0.02 wait after yes, since a scene load only takes
		// effect at the end of a frame.
		Assert.Contains("Loading Screen: shown", Do("wait 0.02"));
		Do("wait 1");
		// Object's bool conversion is false once the object is destroyed, so this passes only if
		// the reload destroyed the old controller.
		Assert.False(old);
		Assert.True(controller.newGameButton.activeSelf);
		Assert.False(Find<Button>("Continue").interactable);
		Assert.Equal(0, PlayerPrefs.GetInt("CPUAmmount"));
		Assert.Contains("int gameStarted=0", File.ReadAllText(prefs));
		Assert.Equal(0, game.spawners["CPU"].currentUnits);
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		// The second input line must be left unread, so Main has to stop reading right after
		// "quit" and return 0.
		Console.SetIn(new StringReader("quit\nnew\n"));
		Assert.Equal(0, Program.Main());
		Assert.True(Application.quitRequested);
		Assert.Equal("new", Console.In.ReadLine());
	}

	[Fact]
	public void MuteSilencesEverySourceAndSwapsTheSprite()
	{
		Play();
		Do("mute");
		Assert.True(controller.music.mute && Find<AudioSource>("SFX").mute);
		Assert.Equal("sound off", Find<Image>("Mute").sprite.name);
		Do("mute");
		Assert.False(controller.music.mute || Find<AudioSource>("SFX").mute);
		Assert.Equal("sound on", Find<Image>("Mute").sprite.name);
	}

	[Fact]
	public void TheParticlesToggleStopsTheMinersEffects()
	{
		Play();
		controller.score = 1;
		Do("particles", "buy CPU");
		Assert.False(controller.drawParticles);
		Assert.Equal("particles off", Find<Image>("Particles Button").sprite.name);
		// With particles off, the new CPU's strikes in 2.1 seconds must print no sparks.
		Assert.DoesNotContain("particles: Sparks", Do("wait 2.1"));
		Do("particles");
		Assert.Contains("particles: Sparks", Do("wait 2.1"));
	}

	[Fact]
	public void TheCreditsOpenAndClose()
	{
		Do("credits");
		Assert.True(Shown("Credits"));
		Do("credits close");
		Assert.False(Shown("Credits"));
	}

	[Fact]
	public void StatsGoToKongregateEveryMinuteAfterTwo()
	{
		Play();
		controller.score = 2.75e6;
		// Worked: 2.75e6 plus a click is reported as 2 whole millions; nothing is sent in the
		// first 118 seconds, a send comes by 118.1, then nothing until past 177.9 and another by
		// 178.1, a minute apart.
		Assert.DoesNotContain("MillionsOfBitcoins", Do("click", "wait 118"));
		Assert.Contains("Kongregate: stat MillionsOfBitcoins = 2\nKongregate: stat Efficiency = 0", Do("wait 0.1"));
		Assert.DoesNotContain("MillionsOfBitcoins", Do("wait 59.8"));
		Assert.Contains("MillionsOfBitcoins", Do("wait 0.2"));
	}

	[Fact]
	public void TheSceneMoves()
	{
		Quaternion before = game.core.transform.rotation;
		Material grid = controller.grid.GetComponent<Renderer>().material;
		float offset = grid.GetTextureOffset("_MainTex").y;
		Do("wait 1");
		// A quaternion's w is the cosine of half its angle, so w = cos 5° means the core turned 10
		// degrees in that second.
		Assert.Equal(Math.Cos(5 * Math.PI / 180), (Quaternion.Inverse(before) * game.core.transform.rotation).w, 4);
		// The grid texture's y offset must fall by 0.05 over the same second.
		Assert.Equal(offset - 0.05f, grid.GetTextureOffset("_MainTex").y, 4);
		Assert.Contains("particles: Particles x1", Do("key L"));
	}
}
