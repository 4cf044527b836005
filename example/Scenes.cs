/*
 * Builds, in code, the loading scene, the game scene and the prefabs, filling each script's fields
 * as an editor scene would. BuildGameScene creates the camera, six canvases, the game controller
 * with its managers, the store and HUD controls, the core and one spawner per miner kind, and
 * keeps references in public fields for the host. Every control a player can use is registered
 * through On under a typed command, filling the table that Game.Do looks up.
 */
using System;
using System.Collections.Generic;
using UI_Scripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs, built in code with every object and field that the scripts use, set as
/// the editor would have saved them.
/// </summary>
public partial class Game
{
	/// <summary>
	/// Layer 8 is named Core when the game scene is built, and the core is put on it.
	/// </summary>
	const int CoreLayer = 8;
	/// <summary>
	/// Unity's built-in Ignore Raycast layer, given to every miner.
	/// </summary>
	const int IgnoreRaycastLayer = 2;

	/// <summary>
	/// The index is each kind's level: it sets the prefab's speed and radius and the spawner's
	/// fifty-fold price scale, and Snapshot lists miners in this order.
	/// </summary>
	public static readonly string[] kinds = { "CPU", "GPU", "FPGA", "ASIC", "MiningPool", "CloudComputing" };
	public static readonly string[] items = { "BitcoinCore", "ClassicCore", "GoldenCore", "OverclockedCore", "GreenEnergyCore", "StrangeMatterCore" };
	/// <summary>
	/// Twenty-five achievements, each given a grey image added to the manager's list in this order.
	/// </summary>
	static readonly string[] achievementNames = { "Bitcoin1", "Bitcoin2", "Bitcoin3", "Bitcoin4", "Bitcoin5", "Efficiency1", "Efficiency2", "Efficiency3", "HashingRate1", "HashingRate2", "HashingRate3", "HashingRate4", "HashingRate5", "PowerRating1", "PowerRating2", "PowerRating3", "PowerRating4", "PowerRating5", "CPUAmmount1", "GPUAmmount1", "FPGAAmmount1", "ASICAmmount1", "MPAmmount1", "CCAmmount1", "TotalMiners" };

	public Controller controller;
	public MouseClickUpgrader upgrader;
	public StoreManager store;
	public GameObject core, miners;
	public readonly Dictionary<string, UnitSpawner> spawners = new Dictionary<string, UnitSpawner>();
	/// <summary>
	/// Typed command text to the controls it acts through, in registration order; one text can name
	/// several controls, as "menu" and "look" do.
	/// </summary>
	readonly Dictionary<string, List<KeyValuePair<Component, Action>>> commands = new Dictionary<string, List<KeyValuePair<Component, Action>>>();
	/// <summary>
	/// The HUD's single tooltip text, shared by every Info that Tooltip creates, so it must exist
	/// before the first Tooltip call.
	/// </summary>
	Text tooltip;

	void AddPrefabs()
	{
		for (int i = 0; i < kinds.Length; i++)
		{
			// A per-iteration copy: a C# for loop shares one variable, so the lambdas would
			// otherwise all read kinds.Length and index past the array.
			int level = i;
			Resources.Add("Prefabs/" + kinds[i], () => MinerPrefab(kinds[level], level));
		}
		foreach (string effect in new[] { "Sparks", "Thunder Attack", "Mouse Click Sparks" })
			Resources.Add("Prefabs/" + effect, () => Make<ParticleSystem>(effect).gameObject);
	}

	/// <summary>
	/// GPUs are animated, with their renderer on a child; ASICs lunge at the core.
	/// </summary>
	static GameObject MinerPrefab(string kind, int level)
	{
		// The tag is the kind, which Snapshot matches when counting miners.
		var miner = new GameObject(kind) { tag = kind, layer = IgnoreRaycastLayer };
		UnitStat stat = miner.AddComponent<UnitStat>();
		stat.movesToAttack = kind == "ASIC";
		stat.attackParticlesSource = new Vector3(0, 0, 0.3f);
		UnitMovement movement = miner.AddComponent<UnitMovement>();
		// Higher kinds orbit faster and wider: CPU (level 0) turns at 20 with radius 2.5,
		// CloudComputing (level 5) at 45 with radius 4.0.
		movement.angularSpeed = 20 + 5 * level;
		movement.radio = 2.5f + 0.3f * level;
		miner.AddComponent<Collider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		if (kind == "GPU")
		{
			miner.AddComponent<Animator>();
			AnimationSpeed animationSpeed = miner.AddComponent<AnimationSpeed>();
			animationSpeed.animationLength = 1f;
			animationSpeed.attackNormalizedTime = 0.5f;
			// The GPU's renderer sits on a child named Model, not on the miner itself.
			Make<Renderer>("Model", miner);
		}
		else
		{
			miner.AddComponent<Renderer>();
		}
		return miner;
	}

	void BuildLoadingScene()
	{
		Make<Preloader>("Preloader");
		Make<LoadingScreen>("Loading Screen").texture = new Texture2D { name = "loading" };
	}

	void BuildGameScene()
	{
		LayerMask.names[CoreLayer] = "Core";
		// Without clearing, a second build would keep the earlier build's controls ahead of the
		// new ones in each command list, and Press tries them first.
		commands.Clear();
		spawners.Clear();

		GameObject camera = Make("Main Camera");
		// Camera.main finds the camera by this tag, and CameraState reads this object's Animator.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -5);
		camera.AddComponent<Camera>();
		camera.AddComponent<Animator>();
		AudioSource music = Make<AudioSource>("Music"), sfx = Make<AudioSource>("SFX");
		// Each canvas's Animator Enabled flag decides whether its controls are on screen; it reads
		// false until a script sets it.
		GameObject hud = MakeCanvas("HUD"), mainMenu = MakeCanvas("Main Menu"), achievementsCanvas = MakeCanvas("Achievements"), overview = MakeCanvas("Overview"), storeCanvas = MakeCanvas("Store"), credits = MakeCanvas("Credits");

		GameObject combinedMiner = Make<CombinedMiner>("Combined Miner").gameObject;

		GameObject gameController = Make("Game Controller");
		controller = gameController.AddComponent<Controller>();
		GUIManager ui = gameController.AddComponent<GUIManager>();
		CameraAnimation cameraAnimation = gameController.AddComponent<CameraAnimation>();
		AchievementsManager achievementsManager = gameController.AddComponent<AchievementsManager>();
		store = gameController.AddComponent<StoreManager>();
		TipsManager tipsManager = gameController.AddComponent<TipsManager>();
		GeneralInfo generalInfo = gameController.AddComponent<GeneralInfo>();
		gameController.AddComponent<GameSavingAndLoading>();

		ui.HUDCanvas = hud.GetComponent<Canvas>();
		ui.MainMenuCanvas = mainMenu.GetComponent<Canvas>();
		ui.AchievementsCanvas = achievementsCanvas.GetComponent<Canvas>();
		ui.OverviewCanvas = overview.GetComponent<Canvas>();
		ui.StoreCanvas = storeCanvas.GetComponent<Canvas>();
		ui.CreditsCanvas = credits.GetComponent<Canvas>();
		cameraAnimation.SFX = sfx;
		cameraAnimation.transitionSFX = new AudioClip { name = "transition" };

		// Main menu, reset popup and credits
		controller.newGameButton = MakeButton("New Game", mainMenu, "new", controller.GoToNewGame).gameObject;
		Button continueButton = MakeButton("Continue", mainMenu, "continue", controller.GoToCurrentGame);
		continueButton.gameObject.tag = "ContinueButton";
		// Starts not interactable, so Press refuses it until a script enables it.
		continueButton.interactable = false;
		ResetPopup resetPopup = mainMenu.AddComponent<ResetPopup>();
		controller.resetGameButton = MakeButton("Reset", mainMenu, "reset", resetPopup.ShowResetPopup).gameObject;
		// Reset and its Yes/No popup start inactive, so Press ignores them until shown.
		controller.resetGameButton.SetActive(false);
		resetPopup.popup = Make<Image>("Reset Popup", mainMenu).gameObject;
		MakeButton("Yes", resetPopup.popup, "reset yes", controller.ResetGame);
		MakeButton("No", resetPopup.popup, "reset no", resetPopup.HideResetPopup);
		resetPopup.popup.SetActive(false);
		MakeButton("Achievements Button", mainMenu, "achievements", controller.GoToAchievements);
		MakeButton("Store Button", mainMenu, "store", controller.GoToStore);
		MakeButton("Credits Button", mainMenu, "credits", ui.EnableCredits);
		MakeButton("Quit", mainMenu, "quit", controller.QuitGame);
		Make<Text>("Credits Text", credits).text = "A game about mining bitcoins.";
		MakeButton("Close", credits, "credits close", ui.DisableCredits);
		// Three buttons share "menu"; the canvas on screen decides which one acts.
		MakeButton("Achievements Back", achievementsCanvas, "menu", controller.GoToMainMenu);
		MakeButton("Store Back", storeCanvas, "menu", controller.GoToMainMenu);
		MakeButton("Menu", hud, "menu", controller.GoToMainMenu);

		// Overview: score, autosave spinner and achievement popup
		controller.scoreText = Make<Text>("Score", overview);
		controller.spinner = Make<Image>("Spinner", overview);
		controller.spinner.enabled = false;
		achievementsManager.achievementPopup = Make<Image>("Achievement Popup", overview);
		achievementsManager.achievementPopup.gameObject.AddComponent<Animator>();
		achievementsManager.achievements = new List<Image>();
		achievementsManager.unlocked = new List<bool>();
		foreach (string achievement in achievementNames)
		{
			Image image = Make<Image>(achievement, achievementsCanvas);
			image.sprite = new Sprite { name = achievement };
			// Describe prints this grey as a colour because it isn't white, and omits the sprite
			// name since it equals the object's name.
			image.color = new Color(0.3f, 0.3f, 0.3f, 1f);
			achievementsManager.achievements.Add(image);
		}
		achievementsManager.SFX = sfx;
		achievementsManager.achievementUnlockedSFX = new AudioClip { name = "achievement" };

		// Store
		store.description = Make<Text>("Description", storeCanvas);
		store.controller = controller;
		foreach (string item in items)
		{
			string tag = item;
			Button button = Make<Button>(item, storeCanvas);
			// Each item button answers four commands: "look X" shows its description, bare "look"
			// clears it, "core X" buys and activates it, and "kreds X" shows the Kreds description
			// and requests that purchase.
			On("look " + item, button, () => store.ShowDescription(tag));
			// All six buttons register "look", but Press runs only the first usable one, so the
			// description is cleared once.
			On("look", button, store.ClearDescription);
			On("core " + item, button, () => store.buyAndActivate(tag));
			On("kreds " + item, button, () => { store.ShowDescriptionBuyWithKreds(tag); store.PurchaseItemWithKreds(tag); });
		}

		// HUD: info and tooltip texts, tips, buttons
		generalInfo.text = Make<Text>("Info", hud);
		tooltip = Make<Text>("Tooltip", hud);
		tipsManager.background = Make<Image>("Tips", hud);
		tipsManager.background.enabled = false;
		tipsManager.tips = new List<Image>();
		for (int i = 1; i <= 7; i++)
		{
			Image tip = Make<Image>("Tip " + i, hud);
			tip.enabled = false;
			tipsManager.tips.Add(tip);
		}
		MakeButton("Stats", hud, "stats", generalInfo.showStats);
		MuteButton muteButton = Make<MuteButton>("Mute", hud);
		// The mute control gets a Button for On to register and an Image that starts on the
		// unmuted sprite.
		On("mute", muteButton.gameObject.AddComponent<Button>(), muteButton.ToggleMute);
		muteButton.unmutedSprite = new Sprite { name = "sound on" };
		muteButton.mutedSprite = new Sprite { name = "sound off" };
		muteButton.targetImage = muteButton.gameObject.AddComponent<Image>();
		muteButton.targetImage.sprite = muteButton.unmutedSprite;
		muteButton.audioSources = new List<AudioSource> { music, sfx };
		ParticlesButton particlesButton = Make<ParticlesButton>("Particles Button", hud);
		On("particles", particlesButton.gameObject.AddComponent<Button>(), particlesButton.ToggleDrawParticles);
		particlesButton.particlesSprite = new Sprite { name = "particles on" };
		particlesButton.noParticlesSprite = new Sprite { name = "particles off" };
		particlesButton.targetImage = particlesButton.gameObject.AddComponent<Image>();
		particlesButton.targetImage.sprite = particlesButton.particlesSprite;
		particlesButton.gameController = gameController;

		// World: the core, the grid, the miners' set, the L key's particles, the cursor
		core = Make("Core");
		core.tag = "Core";
		// Tagged and layered Core, with a collider 3 units a side.
		core.layer = CoreLayer;
		core.AddComponent<Collider>().size = new Vector3(3, 3, 3);
		core.AddComponent<Renderer>();
		MouseClickMiner mouseClickMiner = core.AddComponent<MouseClickMiner>();
		CoreMovement coreMovement = core.AddComponent<CoreMovement>();
		coreMovement.speed = 10f;
		coreMovement.controller = controller;
		coreMovement.mouseClickMiner = mouseClickMiner;
		GameObject grid = Make("Grid");
		grid.AddComponent<Renderer>();
		// Snapshot reports this as the scroll per frame.
		grid.AddComponent<ScrollGrid>().speed = -0.001f;
		miners = Make("Miners");
		Make("Particles").AddComponent<ParticleSystem>().gameObject.AddComponent<Particles>();
		Make<CustomCursor>("Cursor").cursorTexture = new Texture2D { name = "pickaxe" };

		// The click upgrade
		upgrader = Make<MouseClickUpgrader>("Mouse Click Upgrader");
		upgrader.controller = controller;
		upgrader.maxUpgradeLevel = 10;
		upgrader.minRate = 10f;
		upgrader.maxRate = 1000f;
		upgrader.minCost = 1f;
		upgrader.maxCost = 10000f;
		Button mouse = MakeButton("Mouse Upgrade", hud, "mouse", () => upgrader.UpgradeHashingRate());
		Tooltip(mouse, "info mouse").description = "Upgrade the hashing rate of your clicks.";
		upgrader.costText = Make<Text>("Mouse Cost", hud);
		upgrader.hashingLevelText = Make<Text>("Mouse Level", mouse.gameObject);
		mouseClickMiner.upgrader = upgrader;
		mouseClickMiner.SFX = sfx;
		mouseClickMiner.pickSFX = new AudioClip { name = "pick" };

		// One spawner a kind, each costing fifty times the one before
		for (int i = 0; i < kinds.Length; i++)
		{
			string kind = kinds[i];
			// scale = 50^i: 1 for CPU, 50 for GPU, 2500 for FPGA, up to 312,500,000 for
			// CloudComputing; rates and both costs are multiplied by it, so GPU's minCost is 0.4 ×
			// 50 = 20.
			float scale = (float)Math.Pow(50, i);
			UnitSpawner spawner = Make<UnitSpawner>(kind + " Spawner");
			spawners[kind] = spawner;
			spawner.controller = controller;
			spawner.combinedMinerObject = combinedMiner;
			spawner.usesCombinedMiner = true;
			spawner.set = miners;
			spawner.unitTag = kind;
			spawner.maxUnits = 200;
			spawner.maxRenderedUnits = 10;
			spawner.isAnimated = kind == "GPU";
			spawner.minPeriod = 2f;
			spawner.maxPeriod = 0.5f;
			spawner.minRate = 20f * scale;
			spawner.maxRate = 200f * scale;
			spawner.minCost = 0.4f * scale;
			spawner.maxCost = 20000f * scale;
			// Power grows fourfold per kind instead: CPU 10, GPU 40, CloudComputing 10 × 4^5 =
			// 10240, each maximum four times its minimum.
			spawner.minPower = 10f * (float)Math.Pow(4, i);
			spawner.maxPower = 4 * spawner.minPower;
			spawner.minUpgradeCost = 5f * scale;
			spawner.maxUpgradeCost = 5000f * scale;
			// spawner is declared inside the loop body, so each lambda calls its own kind's
			// spawner. Commands are "buy", "speed" and "hash" plus the kind, and "info" forms for
			// the tooltips.
			spawner.createButton = MakeButton(kind + " Buy", hud, "buy " + kind, () => spawner.SpawnUnit());
			Tooltip(spawner.createButton, "info " + kind).description = "A " + kind + " miner.";
			spawner.costText = Make<Text>(kind + " Cost", hud);
			spawner.currentUnitsText = Make<Text>(kind + " Units", hud);
			Button speed = MakeButton(kind + " Speed", hud, "speed " + kind, () => spawner.UpgradeUnitsPeriod());
			Tooltip(speed, "info " + kind + " speed");
			spawner.speedLevelText = Make<Text>(kind + " Speed Level", speed.gameObject);
			Button hashing = MakeButton(kind + " Hashing", hud, "hash " + kind, () => spawner.UpgradeUnitsHashingRate());
			Tooltip(hashing, "info " + kind + " hash");
			spawner.hashingLevelText = Make<Text>(kind + " Hashing Level", hashing.gameObject);
			spawner.speedLevelDescription = new List<string>();
			spawner.hashingLevelDescription = new List<string>();
			// Ten descriptions per upgrade, such as "GPU speed, level 3.".
			for (int level = 1; level <= 10; level++)
			{
				spawner.speedLevelDescription.Add(kind + " speed, level " + level + ".");
				spawner.hashingLevelDescription.Add(kind + " hashing rate, level " + level + ".");
			}
		}

		controller.grid = grid;
		controller.core = core;
		controller.combinedMinerObject = combinedMiner;
		controller.savingInterval = 30f;
		controller.timeToSleep = 20f;
		controller.music = music;
		store.core = core;
		generalInfo.us = new List<UnitSpawner>(spawners.Values).ToArray();
		generalInfo.name = kinds;
	}

	/// <summary>
	/// With no parent the object is a scene root.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null)
	{
		var gameObject = new GameObject(name);
		if (parent != null)
			gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	static T Make<T>(string name, GameObject parent = null) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	static GameObject MakeCanvas(string name)
	{
		GameObject canvas = Make(name);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<Animator>();
		return canvas;
	}

	Button MakeButton(string name, GameObject parent, string command, Action action)
	{
		Button button = Make<Button>(name, parent);
		On(command, button, action);
		return button;
	}

	/// <summary>
	/// Hovering the button shows its Info in the tooltip text.
	/// </summary>
	Info Tooltip(Button button, string command)
	{
		Info info = button.gameObject.AddComponent<Info>();
		info.text = tooltip;
		// The "info" command stands in for hovering: it calls the Info's showDescription, which
		// writes to the shared tooltip text.
		On(command, button, info.showDescription);
		return info;
	}

	void On(string command, Component control, Action action)
	{
		List<KeyValuePair<Component, Action>> controls;
		// The first registration of a command creates its list; later ones append, and that order
		// is the order Press tries.
		if (!commands.TryGetValue(command, out controls))
			commands[command] = controls = new List<KeyValuePair<Component, Action>>();
		controls.Add(new KeyValuePair<Component, Action>(control, action));
	}
}
