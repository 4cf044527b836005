/*
 * Switches the game between main menu, achievements, store, gameplay and an idle overview by
 * toggling canvases through GUIManager, with delayed enables that follow the camera move. It holds
 * the bitcoin score, and gains and spending pass through UpdateScore, which works only while the
 * game runs. The score feeds AchievementsManager, is saved periodically as float millions and is
 * restored on start. A repeating tick adds the combined miner's output while it is active, and
 * timeToSleep seconds without a click drop the view into the overview until the next click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
	public Text scoreText;
	public GameObject grid;
	public GameObject core;
	public double score = 0.0001d;
	public float powerRatingMultiplier = 1.0f;
	public float hashingRateMultiplier = 1.0f;
	[HideInInspector] public bool drawParticles;
	public GameObject combinedMinerObject;
	CombinedMiner combinedMiner;
	public Image spinner;
	GUIManager UI;
	CameraAnimation cameraAnimation;
	AchievementsManager achievementsManager;
	StoreManager storeManager;
	TipsManager tipsManager;
	public float savingInterval;
	public bool gameRunning = false;
	bool inOverview = false;
	public float timeToSleep;
	/// <summary>
	/// Time of the last click while running. It is reset every frame when the game is not running,
	/// so time spent in menus never counts toward sleep.
	/// </summary>
	[SerializeField] float inactiveSince;
	public AudioSource music;
	[HideInInspector] public bool strangeMatterCoreActive = false;
	Color coreColor;
	float coreColorRIncrement = 0.00125f;
	float coreColorGIncrement = 0.00075f;
	float coreColorBIncrement = 0.001f;
	public GameObject newGameButton;
	public GameObject resetGameButton;

	void Start()
	{
		drawParticles = true;
		combinedMiner = combinedMinerObject.GetComponent<CombinedMiner>();
		powerRatingMultiplier = 1.0f;
		hashingRateMultiplier = 1.0f;
		inactiveSince = Time.time;
		inOverview = false;

		UI = GetComponent<GUIManager>();
		cameraAnimation = GetComponent<CameraAnimation>();
		achievementsManager = GetComponent<AchievementsManager>();
		storeManager = GetComponent<StoreManager>();
		tipsManager = GetComponent<TipsManager>();

		if (GameSavingAndLoading.GetGameStarted())
		{
			newGameButton.SetActive(false);
			resetGameButton.SetActive(true);
			GameObject.FindWithTag("ContinueButton").GetComponent<Button>().interactable = true;
			// The saved score is stored in millions, so it is scaled back up here.
			score = GameSavingAndLoading.millionsOfBitcoins * 1000000d;
		}

		else
		{
			// Set only in memory; it reaches PlayerPrefs when a save runs, such as the one at the
			// end of GoToNewGame.
			GameSavingAndLoading.gameStarted = 1;
		}

		GoToMainMenu();

		InvokeRepeating("SaveGame", savingInterval, savingInterval);
		strangeMatterCoreActive = false;

		coreColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);

		// The schedule uses the period read now. Later changes to combinedMinerPeriod alter each
		// tick's gain but not how often the tick runs.
		InvokeRepeating("MineWithCombinedMiner", combinedMiner.combinedMinerPeriod, combinedMiner.combinedMinerPeriod);
	}

	public void GoToMainMenu()
	{
		UI.DisableHUD();
		UI.DisableAchievements();
		UI.DisableOverview();
		UI.DisableStore();
		// The main menu canvas is enabled half a second after the other canvases are hidden.
		Invoke("uiEnableMainMenu", 0.5f);

		cameraAnimation.MoveToMainMenu();
		music.volume = 0.1f;
		gameRunning = false;
	}

	public void GoToAchievements()
	{
		UI.DisableMainMenu();
		UI.DisableHUD();
		UI.EnableAchievements();
		UI.DisableOverview();
		UI.DisableStore();

		cameraAnimation.MoveToMainMenu(false);

		gameRunning = false;
	}

	public void GoToNewGame()
	{
		UI.DisableMainMenu();
		UI.DisableAchievements();		
		UI.DisableStore();
		Invoke("uiEnableHUD", 0.85f);
		Invoke("uiEnableOverview", 0.85f);
		cameraAnimation.MoveToGameplay();

		newGameButton.SetActive(false);
		resetGameButton.SetActive(true);
		GameObject.FindWithTag("ContinueButton").GetComponent<Button>().interactable = true;

		music.volume = 0.25f;
		gameRunning = true;

		tipsManager.Init();
		SaveGame(false);
	}
	
	public void GoToCurrentGame()
	{
		UI.DisableMainMenu();
		UI.DisableAchievements();		
		UI.DisableStore();
		Invoke("uiEnableHUD", 0.85f);
		Invoke("uiEnableOverview", 0.85f);
		cameraAnimation.MoveToGameplay();
		grid.GetComponent<ScrollGrid>().speed = -0.001f;
		music.volume = 0.25f;
		gameRunning = true;
	}

	public void GoToOverview()
	{
		UI.DisableMainMenu();
		UI.DisableAchievements();		
		UI.DisableHUD();
		UI.DisableStore();

		cameraAnimation.MoveToOverview();
		grid.GetComponent<ScrollGrid>().speed = -0.01f;
		music.volume = 0.15f;
		gameRunning = true;
	}

	public void GoToStore()
	{
		UI.DisableMainMenu();
		UI.DisableHUD();
		UI.DisableAchievements();
		UI.DisableOverview();
		Invoke("uiEnableStore", 0.75f);

		cameraAnimation.MoveToOverview();
		gameRunning = false;
	}

	void Update()
	{
		if(strangeMatterCoreActive)
		{
			// Each channel bounces between 0 and 0.6. When it reaches either bound its step flips
			// sign, and with steps of 0.00125, 0.00075 and 0.001 per frame the three channels
			// drift out of phase.
			if(coreColor.r >= 0.6f || coreColor.r <= 0.0f)
			{
				coreColorRIncrement *= -1;
			}

			if(coreColor.g >= 0.6f || coreColor.g <= 0.0f)
			{
				coreColorGIncrement *= -1;
			}

			if(coreColor.b >= 0.6f || coreColor.b <= 0.0f)
			{
				coreColorBIncrement *= -1;
			}
		
			coreColor.r += coreColorRIncrement;
			coreColor.g += coreColorGIncrement;
			coreColor.b += coreColorBIncrement;
			core.GetComponent<Renderer>().material.color = coreColor;
		}

		// Below a million the score shows in plain BTC, below 10^12 in millions, and above that in
		// billions; for example 2.5e12 shows as 2,500 Billion.
		if(score < 1000000)
		{
			scoreText.text = score.ToString("n3") + " BTC";
		}
		
		else if(score < 1000000000000)
		{
			scoreText.text = (score / 1000000).ToString("n3") + " Million BTC";
		}

		else
		{
			scoreText.text = (score / 1000000000).ToString("n3") + " Billion BTC";
		}

		if(gameRunning)
		{	
			tipsManager.showTips(score);

			if(Input.GetMouseButtonDown(0))
			{
				tipsManager.hideTips();

				if (Time.time - inactiveSince >= timeToSleep)
				{
					GoToCurrentGame();
					inOverview = false;
				}

				inactiveSince = Time.time;
			}

			// inOverview stops this from re-entering the overview every frame. GoToOverview keeps
			// gameRunning true, so the next click passes the check above and returns to gameplay.
			if (Time.time - inactiveSince >= timeToSleep && !inOverview)
			{
				GoToOverview();
				inOverview = true;
			}
		}

		else
		{
			inactiveSince = Time.time;
		}

		if (score < 0)
		{
			score = 0;
		}

		// GetKeyDown is true only on the frame the key goes down, so holding it goes to the main menu once.
		if(Input.GetKeyDown("escape"))
		{
			GoToMainMenu();
		}
	}

	public bool UpdateScore(double s)
	{
		if(gameRunning)
		{				
			// A change that would make the score negative leaves it untouched and returns false,
			// so callers can spend with a negative amount and test the result. Only gains are
			// multiplied: 10 with multiplier 1.5 adds 15.
			if(score + s >= 0)
			{
				if(s > 0)
				{
					s *= hashingRateMultiplier;
				}
				score += s;
				achievementsManager.bitcoins = score;
				achievementsManager.CheckAchievements();
				
				return true;			
			}
			
			return false;			
		}
		
		return false;
	}

	void MineWithCombinedMiner()
	{
		if (combinedMiner.active)
		{
			// The rate is divided by 1000 and scaled by tick length: 6e8 with a 0.1-second tick
			// gives 60000 before the multiplier.
			double hashingRateForTick = (combinedMiner.combinedMinerHashingRate / 1000) * combinedMiner.combinedMinerPeriod;
			UpdateScore(hashingRateForTick);
		}
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	public void ResetGame()
	{
		// Stores gameStarted as 0 and flushes, so the reloaded scene sees no started game.
		GameSavingAndLoading.Initialize();
		GameSavingAndLoading.Save();
		SceneManager.LoadScene(0);
	}

	void SaveGame(bool showSpinner = true)
	{	  
		// The score is kept as float millions, so the restored value has only float precision.
		GameSavingAndLoading.millionsOfBitcoins = (float)(score / 1000000f);

		GameSavingAndLoading.Save();			
		
		if(showSpinner)
		{
			ShowSpinner();
			Invoke("HideSpinner", 1.0f);
		}
	}

	/// <summary>
	/// Parameterless form used by the repeating save; it always shows the spinner.
	/// </summary>
	void SaveGame()
	{  
		SaveGame(true);
	}

	void HideSpinner()
	{
		spinner.GetComponent<Image>().enabled = false;
	}

	void ShowSpinner()
	{
		spinner.GetComponent<Image>().enabled = true;
	}

	void uiEnableHUD()
	{
		UI.EnableHUD();
	}

	void uiEnableOverview()
	{
		UI.EnableOverview();
	}

	void uiEnableStore()
	{
		UI.EnableStore();
	}

	void uiEnableMainMenu()
	{
		UI.EnableMainMenu();
	}
}
