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

		// Efficiency adds each running ratio of the totals, so with two units of 10 and 10 MHash/s
		// at 5 W each it reports 2 + 2 = 4, not 2.
		for(int i=0;i<us.Length;i++){
			hashingRate 	+= us[i].currentRate 		* us[i].currentUnits 		* hashingRateMultiplier;

			powerRating 	+= us[i].currentPower 		* us[i].currentUnits 		* powerRatingMultiplier;

			if (powerRating > 0)
				efficiency 		+= hashingRate / powerRating;
			else
				efficiency = 0;
		}

		text.fontSize = 12;

		text.text = "Hashing rate: " + hashingRate.ToString("n0") + " MHash/s";
		text.text += "\nPower rating: " + powerRating.ToString("n0") + " W";
		text.text += "\nEfficiency: " + efficiency.ToString("n3");

		// The manager gets the same totals that are displayed, then checks achievements.
		achievementsManager.hashingRate = hashingRate;
		achievementsManager.powerRating = powerRating;
		achievementsManager.efficiency = efficiency;

		achievementsManager.CheckAchievements ();
	}
}
