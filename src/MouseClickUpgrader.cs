/*
 * Tracks the level of the mouse-click mining upgrade and turns each level into a hashing rate and
 * a price. The rate lies on a straight line from minRate to maxRate, and the price on a quadratic
 * from minCost to maxCost. Upgrades are paid through Controller.UpdateScore, and the new level,
 * price and rate go to the UI and the save data. On start, the saved level is rebuilt by replaying
 * free upgrades.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseClickUpgrader : MonoBehaviour {

	private bool gameLoaded;

	public Controller controller;
	private int hashingLevel;
	public int maxUpgradeLevel;
	public float minRate, maxRate;
	public double currentRate;
	public float minCost, maxCost;
	public double scoreUpgradeCost;

	public Text costText, hashingLevelText;

	private float upgradeCostA, upgradeCostB;

	Info hashingLevelTextInfo;

	// Use this for initialization
	void Start () {
		gameLoaded = false;
		
		hashingLevelTextInfo = hashingLevelText.transform.parent.gameObject.GetComponent<Info>();

		hashingLevel = 1;
		currentRate = minRate;

		CalculateUpgradeCostConstants (out upgradeCostA, out upgradeCostB);

		scoreUpgradeCost = CalculateUpgradeCost ();

		costText.text = formatDouble (minCost);
		hashingLevelText.text = hashingLevel.ToString ();

		// load Mouse Click Upgrader
		if (GameSavingAndLoading.GetGameStarted()) {
			int mouseClickLevel = GameSavingAndLoading.mouseClickLevel;
			// A saved level of 4 replays three forced upgrades from level 1. gameLoaded is still
			// false during the replay, so it does not write back to the save.
			for (int i = 1; i < mouseClickLevel; i++)
				UpgradeHashingRate (true);
		}

		gameLoaded = true;
	}

	void WarnNotEnoughBitcoins(){
		SetGeneralInfoText ("NOT ENOUGH BITCOINS.");
	}

	void SetGeneralInfoText(string s){
		controller.GetComponent<GeneralInfo> ().text.text = s;
	}

	public void UpgradeHashingRate(bool forceUpdate = false){
		if (hashingLevel >= maxUpgradeLevel) {
			SetGeneralInfoText ("Maximum level reached.\nCannot upgrade anymore.");
		} else if (forceUpdate || (hashingLevel < maxUpgradeLevel && controller.UpdateScore (-scoreUpgradeCost))){
			hashingLevel++;

			// The rate is taken from the new level, so level maxUpgradeLevel reaches maxRate.
			currentRate = CalculateHashingRate ();

			if (gameLoaded)
				GameSavingAndLoading.mouseClickLevel = hashingLevel;

			hashingLevelText.text = hashingLevel.ToString ();

			scoreUpgradeCost = CalculateUpgradeCost ();
			costText.text = formatDouble (scoreUpgradeCost);

			SetGeneralInfoText ("Mouse hashing rate upgraded to level " + hashingLevel.ToString () + ".");

			if (hashingLevel >= maxUpgradeLevel)
				costText.text = "-";

		}else if (!controller.UpdateScore (-scoreUpgradeCost)){
			WarnNotEnoughBitcoins ();
		}
	}

	/// <summary>
	/// Fits cost(x) = A·x² + B·x through (1, minCost) and (maxUpgradeLevel, maxCost), and needs
	/// maxUpgradeLevel above 1. For example, minCost 2, maxCost 100 and maxUpgradeLevel 5 give B =
	/// -2.5 and A = 4.5, so cost(2) = 13.
	/// </summary>
	void CalculateUpgradeCostConstants(out float A, out float B){
		float xa = 1;

		B = maxCost * xa * xa - minCost * maxUpgradeLevel *maxUpgradeLevel;

		B = B / (xa * xa * maxUpgradeLevel - xa * maxUpgradeLevel * maxUpgradeLevel);

		A = (minCost - B * xa) / (xa * xa);
	}

	double CalculateHashingRate(){
		// With minRate 1, maxRate 9 and maxUpgradeLevel 5, level 3 gives 2 * 2 + 1 = 5.
		return (hashingLevel-1) * (((double)maxRate-minRate)/(maxUpgradeLevel-1.0)) + minRate;
	}

	double CalculateUpgradeCost(){
		int x = hashingLevel;
		double y = upgradeCostA*x*x + upgradeCostB*x;

		return y;
	}


	string formatDouble(double number){
		string returnNumber = "0.0";

		if (number < 1000000)
			returnNumber = number.ToString ("n2");
		else if (number < 1000000000)
			returnNumber = (number / 1000000).ToString ("n2") + " M";
		else
			returnNumber = (number / 1000000000).ToString ("n2") + " B";

		return returnNumber;
	}
}
