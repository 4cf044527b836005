/*
 * Manages one kind of miner. It builds a fixed pool of unit objects, sells them one at a time at a
 * quadratic price, and sells speed and hashing upgrades that move unit stats along a straight line
 * between configured bounds. Start must run first. It derives the cost constants, fills the pool
 * and builds the tooltip texts, then replays any saved counts and levels through the same spawn
 * and upgrade methods with their force flag set. Each paid action is charged through
 * controller.UpdateScore. It then pushes new stats to the pooled units and, when enabled, to the
 * combined miner keyed by shortTag, and refreshes the UI texts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UnitSpawner : MonoBehaviour {

	public Controller controller;
	AchievementsManager achievementsManager;
	public GameObject combinedMinerObject;
	public bool usesCombinedMiner;
	[HideInInspector]
	public CombinedMiner combinedMiner;
	public GameObject set;
	public string unitTag;

	//Stats
	Queue<GameObject> unitQueue;
	GameObject unit;
	/// <summary>
	/// Both levels start at 1 and stop at maxUpgradeLevel. The tooltips read the description lists
	/// at index level minus one, so each list needs maxUpgradeLevel entries.
	/// </summary>
	int speedLevel, hashingLevel, maxUpgradeLevel;
	public int maxUnits, maxRenderedUnits;
	public bool isAnimated;
	public int currentUnits;
	public float minPeriod, maxPeriod, currentPeriod;
	public float minRate, maxRate;
	public double currentRate;
	public float minCost, maxCost, minPower, maxPower;
	public float minUpgradeCost, maxUpgradeCost;
	public double currentPower, powerEfficiency;
	public double periodUpgradeCost, scoreUpgradeCost;

	//UI
	public Text costText;
	public Text currentUnitsText;
	public Text speedLevelText;
	public Text hashingLevelText;
	public Button createButton;
	/// <summary>
	/// Coefficients of the quadratic price curves A*x*x + B*x, filled once in Start.
	/// </summary>
	float unitCostA, unitCostB, upgradeCostA, upgradeCostB;
	public List<string> hashingLevelDescription, speedLevelDescription;
	string originalDescription;
	Info hashingLevelTextInfo, speedLevelTextInfo, createTextInfo;
	string shortTag;
	bool gameLoaded;

	// Use this for initialization
	void Start ()
	{
		gameLoaded = false;
		achievementsManager = controller.GetComponent<AchievementsManager>();
		combinedMiner = combinedMinerObject.GetComponent<CombinedMiner>();
		currentUnits = 0;
		speedLevel = 1;
		hashingLevel = 1;
		// This must be set before the upgrade cost constants are computed, because
		// CalculateUpgradeCostConstants reads it.
		maxUpgradeLevel = 10;
		//Generate cost constants
		CalculateUnitCostConstants(out unitCostA, out unitCostB);
		CalculateUpgradeCostConstants(out upgradeCostA, out upgradeCostB);
		//Initial calculations
		currentPeriod = minPeriod;
		currentRate = minRate;
		currentPower = CalculatePower();
		//Update UI
		costText.text = formatDouble(minCost);
		currentUnitsText.text = currentUnits.ToString();
		speedLevelText.text = speedLevel.ToString();
		hashingLevelText.text = hashingLevel.ToString();

		hashingLevelTextInfo = hashingLevelText.transform.parent.gameObject.GetComponent<Info>();
		speedLevelTextInfo = speedLevelText.transform.parent.gameObject.GetComponent<Info>();
		// Speed upgrades cost 20% more than hashing upgrades at the same level. The next upgrade
		// is priced at the current level, so the first speed upgrade costs 1.2 * minUpgradeCost.
		periodUpgradeCost = 1.2 * CalculateUpgradeCost(speedLevel);
		scoreUpgradeCost = CalculateUpgradeCost(hashingLevel);
		hashingLevelTextInfo.description = hashingLevelDescription[0] + "\n";
		hashingLevelTextInfo.description += "<i>"+formatDouble(CalculateUpdateHashingRate(), true)+" MHash/s\n";
		hashingLevelTextInfo.description += formatDouble(scoreUpgradeCost, true)+" BTC</i>";

		speedLevelTextInfo.description = speedLevelDescription[0] + "\n";
		speedLevelTextInfo.description += "<i>"+"Period: "+CalculateUpdatePeriod().ToString("n2")+" seconds\n";
		speedLevelTextInfo.description += formatDouble(periodUpgradeCost, true) +" BTC</i>";
		//Update text
		createTextInfo = createButton.GetComponent<Info>();
		// The base description is kept so that each rebuild appends the current stats to it, not
		// to the text of the previous rebuild.
		originalDescription = createTextInfo.description;
		createTextInfo.description = originalDescription + "\n";
		createTextInfo.description += "<i>"+"Speed: "+currentPeriod.ToString("n2")+" s" + "   PR: "+ formatDouble(currentPower)+" W\n";
		createTextInfo.description += formatDouble(currentRate, true)+" MHash/s</i>";

		//Queue System
		unitQueue = new Queue<GameObject>();
		// Every unit that can ever exist is created here, inactive. Spawning only activates pool
		// entries, so maxUnits is a hard cap.
		for(int i = 0; i < maxUnits; i++){
			unit = (GameObject)Instantiate(Resources.Load("Prefabs/"+unitTag));
			unit.transform.parent = set.transform;
			UnitStat unitStat = unit.GetComponent<UnitStat>();
			unitStat.spawner = this.GetComponent<UnitSpawner>();
			unitStat.period = minPeriod;
			unitStat.hashingRate = minRate;
			UnitMovement unitMovement = unit.GetComponent<UnitMovement>();
			unitMovement.target = GameObject.FindGameObjectWithTag("Core").transform;

			// Units past maxRenderedUnits still mine but are hidden and have particles off. That
			// also makes UnitStat poll to deactivate them.
			if(i >= maxRenderedUnits){ //Optimization, Not render all units.
				if(isAnimated){
					unit.GetComponentsInChildren<Renderer>()[0].enabled = false;
				}
				else{
					unit.GetComponent<Renderer>().enabled = false;
				}
				unit.GetComponent<UnitStat>().drawParticles = false;
			}

			unit.SetActive(false);
			unitQueue.Enqueue(unit);
		}

		// Save data and the combined miner are keyed by this short name. Only the two long tags
		// are shortened; any other tag is used as it is.
		shortTag = unitTag;
		if(shortTag == "MiningPool"){
			shortTag = "MP";
		}
		if(shortTag == "CloudComputing"){
			shortTag = "CC";
		}
		if(usesCombinedMiner)
		{
			combinedMiner.hashingRate[shortTag] = currentRate;
			combinedMiner.period[shortTag] = currentPeriod;
		}
		// Replays the save through the normal methods with force set, so nothing is charged.
		// Levels start at 1, so a saved level of 4 takes three upgrade calls. gameLoaded stays
		// false until this finishes, which keeps the replay from writing save entries.
		if(GameSavingAndLoading.GetGameStarted()){
			int savedAmmount = GameSavingAndLoading.minerAmmount[shortTag];
			int savedPeriodLevel = GameSavingAndLoading.periodLevel[shortTag];
			int savedHashingLevel = GameSavingAndLoading.hashingLevel[shortTag];
			for(int i = 0; i < savedAmmount; i++){
				SpawnUnit(true);
			}
			for(int i = 1; i < savedPeriodLevel; i++){
				UpgradeUnitsPeriod(true);
			}
			for(int i = 1; i < savedHashingLevel; i++){
				UpgradeUnitsHashingRate(true);
			}
		}
		gameLoaded = true;
	}

	void WarnNotEnoughBitcoins()
	{
		//Update text
		SetGeneralInfoText("NOT ENOUGH BITCOINS.");
	}

	void SetGeneralInfoText(string s)
	{
		controller.GetComponent<GeneralInfo>().text.text = s;
	}

	public void SpawnUnit(bool forceSpawn = false)
	{
		// Entries rotate through the queue, so an active front means every entry is in use. &&
		// binds tighter than ||, so forceSpawn skips the capacity check altogether.
		if(unitQueue.Count > 0 && !unitQueue.Peek().activeInHierarchy || forceSpawn){
			EnableUnit(forceSpawn);
		}
		else{
			SetGeneralInfoText("Can't create more of these miners.\n<i>SYSTEM OVERLOADED.</i>"); //Optimization, Warning System Halt.
		}
	}

	void EnableUnit(bool forceEnable = false)
	{
		// With forceEnable nothing is charged. Otherwise the unit is bought only when UpdateScore
		// accepts the negative price of the next unit.
		if(forceEnable || controller.UpdateScore(-CalculateUnitCost(currentUnits)))
		{
			//Update player state
			unit = unitQueue.Dequeue();
			unit.SetActive(true);
			unitQueue.Enqueue(unit);
			currentUnits++;

			//Update UI
			costText.text =  formatDouble(CalculateUnitCost(currentUnits));
			currentUnitsText.text = currentUnits.ToString();

			if(usesCombinedMiner)
			{
				//Update CombinedMiner
				combinedMiner.ammount[shortTag] = currentUnits;
				combinedMiner.RecalculateHashingRate();
			}

			if(gameLoaded)
			{
				GameSavingAndLoading.minerAmmount[shortTag] = currentUnits;
			}

			// Check for achievements related to this unit.
			if(unitTag == "CPU"){
				achievementsManager.CPUAmmount ++;
			}
			else if(unitTag == "GPU"){
				achievementsManager.GPUAmmount ++;
			}
			else if(unitTag == "FPGA"){
				achievementsManager.FPGAAmmount ++;
			}
			else if(unitTag == "ASIC"){
				achievementsManager.ASICAmmount ++;
			}
			else if(unitTag == "MiningPool"){
				achievementsManager.MPAmmount ++;
			}
			else if(unitTag == "CloudComputing"){
				achievementsManager.CCAmmount ++;
			}
			achievementsManager.CheckAchievements();
		}
		else
		{
			WarnNotEnoughBitcoins();
		}
	}

	public void UpgradeUnitsPeriod(bool forceUpdate = false)
	{
		if(speedLevel >= maxUpgradeLevel)
		{
			SetGeneralInfoText("Maximum speed level reached.");
		}
		else if(forceUpdate || speedLevel < maxUpgradeLevel && controller.UpdateScore(-periodUpgradeCost))
		{
			speedLevel++;

			if(usesCombinedMiner)
			{
				// The combined miner takes the new period straight from CalculatePeriod, because
				// currentPeriod is only updated further down.
				combinedMiner.period[shortTag] = CalculatePeriod();
				combinedMiner.RecalculateHashingRate();
			}
			if(gameLoaded){
				GameSavingAndLoading.periodLevel[shortTag] = speedLevel;
			}

			//Update player state
			periodUpgradeCost = 1.2 * CalculateUpgradeCost(speedLevel);
			currentPeriod = CalculatePeriod();
			currentPower = CalculatePower();
			// Enumerating a transform includes inactive children, so pooled units not yet spawned
			// also get the new period. Only children whose tag equals unitTag are changed.
			foreach (Transform child in set.transform)
			{
				if(child.tag == unitTag)
				{
					child.GetComponent<UnitStat>().period = currentPeriod;
				}
			}

			//Update UI
			speedLevelText.text = speedLevel.ToString();

			// At the top level the tooltip shows only the description, with no preview of the next
			// level and no price.
			if(speedLevel >= maxUpgradeLevel){
				SetGeneralInfoText("Maximum speed level reached.");
				speedLevelTextInfo.description = speedLevelDescription[speedLevel-1];
			}
			else{
				speedLevelTextInfo.description = speedLevelDescription[speedLevel-1] + "\n";
				speedLevelTextInfo.description += "<i>"+"Period: "+CalculateUpdatePeriod().ToString("n2")+" seconds\n";
				speedLevelTextInfo.description += formatDouble(periodUpgradeCost, true) +" BTC</i>";

				SetGeneralInfoText("Speed upgraded to level " + speedLevel.ToString());
			}
			createTextInfo.description = originalDescription + "\n";
			createTextInfo.description += "<i>"+"Speed: "+currentPeriod.ToString("n2") + " s" + "   PR: "+ formatDouble(currentPower)+" W\n";
			createTextInfo.description += formatDouble(currentRate, true)+" MHash/s</i>";
		}
		else if(!controller.UpdateScore(-periodUpgradeCost))
		{
			WarnNotEnoughBitcoins();
		}
	}

	public void UpgradeUnitsHashingRate(bool forceUpdate = false)
	{
		if(hashingLevel >= maxUpgradeLevel)
		{
			SetGeneralInfoText("Maximum hashing rate level reached.");
		}
		else if(forceUpdate || hashingLevel < maxUpgradeLevel && controller.UpdateScore(-scoreUpgradeCost))
		{
			hashingLevel++;

			if(usesCombinedMiner)
			{
				combinedMiner.hashingRate[shortTag] = CalculateHashingRate();
				combinedMiner.RecalculateHashingRate();
			}

			if(gameLoaded){
				GameSavingAndLoading.hashingLevel[shortTag] = hashingLevel;
			}

			//Update player state
			scoreUpgradeCost = CalculateUpgradeCost(hashingLevel);
			// Power depends on both levels, so it is recomputed here too. powerEfficiency is
			// refreshed only on hashing upgrades.
			currentRate = CalculateHashingRate();
			currentPower = CalculatePower();
			powerEfficiency = currentRate / currentPower;
			foreach (Transform child in set.transform)
			{
				if(child.tag == unitTag)
				{
					child.GetComponent<UnitStat>().hashingRate = currentRate;
				}
			}

			//Update UI
			hashingLevelText.text = hashingLevel.ToString();

			if(hashingLevel >= maxUpgradeLevel){
				SetGeneralInfoText("Maximum hashing rate level reached.");
				hashingLevelTextInfo.description = hashingLevelDescription[hashingLevel-1];
			}
			else{
				hashingLevelTextInfo.description = hashingLevelDescription[hashingLevel-1] + "\n";
				hashingLevelTextInfo.description += "<i>"+formatDouble(CalculateUpdateHashingRate(), true)+" MHash/s\n";
				hashingLevelTextInfo.description += formatDouble(scoreUpgradeCost, true)+" BTC</i>";

				SetGeneralInfoText("Hashing rate level upgraded to level " + hashingLevel.ToString());
			}
			createTextInfo.description = originalDescription + "\n";
			createTextInfo.description += "<i>"+"Speed: "+currentPeriod.ToString("n2") + " s" + "   PR: "+ formatDouble(currentPower)+" W\n";
			createTextInfo.description += formatDouble(currentRate, true)+" MHash/s</i>";
		}
		else if(!controller.UpdateScore(-scoreUpgradeCost))
		{
			WarnNotEnoughBitcoins();
		}
	}

	void CalculateUnitCostConstants(out float A, out float B)
	{
		int xa = 1; //Units.
		// Fits cost(x) = A*x*x + B*x through (1, minCost) and (maxUnits, maxCost); maxUnits must
		// be above 1 or the denominator is zero. Example: minCost 10, maxCost 1000, maxUnits 10
		// gives B = (1000 - 1000) / (10 - 100) = 0 and A = 10, so the tenth unit costs 10*100 =
		// 1000.
		B = (maxCost * xa*xa - minCost * maxUnits*maxUnits) / (xa*xa*maxUnits - xa*maxUnits*maxUnits);
		A = (minCost - B * xa) / (xa*xa);
	}

	void CalculateUpgradeCostConstants(out float A, out float B)
	{
		int xa = 1; //Levels.
		// Same fit over levels, through (1, minUpgradeCost) and (maxUpgradeLevel, maxUpgradeCost).
		B = maxUpgradeCost*xa*xa - minUpgradeCost*maxUpgradeLevel*maxUpgradeLevel;
		B = B / (xa*xa*maxUpgradeLevel - xa*maxUpgradeLevel*maxUpgradeLevel);
		A = (minUpgradeCost - B * xa) / (xa*xa);
	}

	float CalculatePeriod()
	{
		// Runs in a straight line from minPeriod at level 1 to maxPeriod at maxUpgradeLevel.
		// Example: minPeriod 2, maxPeriod 0.5, level 4 of 10 gives 3 * (-1.5 / 9) + 2 = 1.5
		// seconds.
		float period = (speedLevel-1) * ((maxPeriod - minPeriod) / (maxUpgradeLevel-1)) + minPeriod;
		return period;
	}

	double CalculateHashingRate()
	{
		// Same linear scale for the rate. The cast keeps the difference in double precision.
		double hashingRate = (hashingLevel-1) * (((double)maxRate - minRate) / (maxUpgradeLevel-1)) + minRate;
		return hashingRate;
	}

	float CalculateUpdatePeriod()
	{
		// Preview for the tooltip: the period one level above the current one, shown before the
		// upgrade is bought.
		int nextLevel = speedLevel + 1;
		float period = (nextLevel-1) * ((maxPeriod - minPeriod) / (maxUpgradeLevel-1)) + minPeriod;
		return period;
	}

	double CalculateUpdateHashingRate()
	{
		int nextLevel = hashingLevel + 1;
		double hashingRate = (nextLevel-1) * (((double)maxRate - minRate) / (maxUpgradeLevel-1)) + minRate;
		return hashingRate;
	}

	double CalculatePower()
	{
		// Power follows the mean of the two levels on the same linear scale. Speed 3 and hashing 5
		// give a mean of 4, which is 3/9 of the way from minPower to maxPower.
		return ((speedLevel + hashingLevel)/2.0 - 1) * (((double)maxPower - minPower) / (maxUpgradeLevel-1)) + minPower;
	}

	double CalculateUnitCost(int units)
	{
		// Prices the unit after the given count: with 0 units owned this evaluates x = 1, which
		// gives minCost.
		units++;
		double cost = unitCostA * units * units + unitCostB * units;
		return cost;
	}

	double CalculateUpgradeCost(int upgradeLevel)
	{
		// By the fit in CalculateUpgradeCostConstants, level 1 gives minUpgradeCost and
		// maxUpgradeLevel gives maxUpgradeCost.
		double cost = upgradeCostA * upgradeLevel * upgradeLevel + upgradeCostB * upgradeLevel;
		return cost;
	}

	string formatDouble(double number, bool fullName = false)
	{
		string value = "0.0";
		// Values below a million use n2 with group separators. Larger values are scaled, so
		// 2,500,000 becomes 2.50 M, or 2.50 Million when fullName is set. Negative values take
		// this first branch.
		if(number < 1e6)
		{
			value = number.ToString("n2");
		}
		else if(number < 1e9)
		{
			value = (number/1e6).ToString("n2") +" M";
			if(fullName)
			{
				value = value + "illion";
			}
		}
		else
		{
			value = (number/1e9).ToString("n2") + " B";
			if(fullName)
			{
				value = value + "illion";
			}
		}
		return value;
	}
}
