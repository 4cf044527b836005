/*
 * Adds up the hashing rate and power draw of every unit spawner and shows them, with their ratio,
 * in a text panel. It then passes the three figures to the AchievementsManager on the same object
 * and asks it to check achievements. showStats needs Start to have run first, because Start is
 * where that manager is fetched.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralInfo : MonoBehaviour {

	private AchievementsManager achievementsManager;

	public UnitSpawner[] us;
	public string[] name;
	public Text text;

	public float powerRatingMultiplier = 1.0f;
	public float hashingRateMultiplier = 1.0f;

	void Start(){
		achievementsManager = GetComponent<AchievementsManager> ();
		showStats ();
	}

	public void showStats(){
		double hashingRate = 0;
		double powerRating = 0;
		double efficiency = 0;

		// Each spawner adds its rate times its unit count times the shop multiplier; for example,
		// rate 10, 3 units and multiplier 1.25 add 37.5.
		for(int i=0;i<us.Length;i++){
			hashingRate 	+= us[i].currentRate 		* us[i].currentUnits 		* hashingRateMultiplier;

			powerRating 	+= us[i].currentPower 		* us[i].currentUnits 		* powerRatingMultiplier;
		}

		// Efficiency is the total hashing rate over the total power rating, 0 while there is no power.
		if (powerRating > 0)
			efficiency 		= hashingRate / powerRating;
		else
			efficiency = 0;

		text.fontSize = 12;

		text.text = "Hashing rate: " + hashingRate.ToString("n0") + " MHash/s";
		text.text += "\nPower rating: " + powerRating.ToString("n0") + " W";
		text.text += "\nEfficiency: " + efficiency.ToString("n3");

		achievementsManager.hashingRate = hashingRate;
		achievementsManager.powerRating = powerRating;
		achievementsManager.efficiency = efficiency;

		achievementsManager.CheckAchievements ();
	}
}
