/*
 * Runs the core shop with six cores keyed by tag strings, each holding a bought flag, price,
 * description, colour and hashing and power multipliers in parallel dictionaries filled in Start.
 * Buying deducts the price through Controller.UpdateScore. Activating a core recolours the core
 * object's material and copies its multipliers to both GeneralInfo and Controller. Purchases and
 * the active core are written to GameSavingAndLoading and restored from it on start. Every lookup
 * uses the dictionary indexer, so a tag outside the six throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class StoreManager : MonoBehaviour {

	public Text description;
	public GameObject core;
	
	public Controller controller;

	GeneralInfo generalInfo;

	Dictionary<string,bool> itemBought;
	Dictionary<string,double> itemPrice;
	Dictionary<string,string> itemDescription;
	Dictionary<string,Color32> itemCoreColor;
	Dictionary<string,float> itemHashingRateMultiplier;
	Dictionary<string,float> itemPowerRatingMultiplier;

	// Use this for initialization
	void Start () {

		generalInfo = controller.GetComponent<GeneralInfo> ();

		itemBought = new Dictionary<string, bool>();
		itemPrice = new Dictionary<string, double> ();
		itemDescription = new Dictionary<string, string>();
		itemCoreColor = new Dictionary<string, Color32>();
		itemHashingRateMultiplier = new Dictionary<string, float> ();
		itemPowerRatingMultiplier = new Dictionary<string, float> ();

		// Only BitcoinCore starts owned, and its price is zero.
		itemBought.Add("BitcoinCore",true);
		itemBought.Add("ClassicCore",false);
		itemBought.Add("GoldenCore",false);
		itemBought.Add("OverclockedCore",false);
		itemBought.Add("GreenEnergyCore",false);
		itemBought.Add("StrangeMatterCore",false);

		itemPrice.Add("BitcoinCore", 0.0);
		itemPrice.Add("ClassicCore", 85000000.0);
		itemPrice.Add("GoldenCore", 3500000000.0);
		itemPrice.Add("OverclockedCore", 150000000000.0);
		itemPrice.Add("GreenEnergyCore", 9900000000000.0);
		itemPrice.Add("StrangeMatterCore", 98765432100000.0);

		itemCoreColor.Add("BitcoinCore", new Color32(13,16,60,255));
		itemCoreColor.Add("ClassicCore", new Color32(20,20,20,255));
		itemCoreColor.Add("GoldenCore", new Color32(40,40,2,255));
		itemCoreColor.Add("OverclockedCore", new Color32(38,1,1,255));
		itemCoreColor.Add("GreenEnergyCore", new Color32(2,28,2,255));
		itemCoreColor.Add("StrangeMatterCore", new Color32(0,0,0,255));

		itemDescription.Add("BitcoinCore", "Standard bitcoin core.");
		itemDescription.Add("ClassicCore", "Classic black and white core.");
		itemDescription.Add("GoldenCore", "1.25x hashing rate.");
		itemDescription.Add("OverclockedCore", "2x hashing rate. 3x power rating.");
		itemDescription.Add("GreenEnergyCore", "1.25x hashing rate. 0.01x power rating.");
		itemDescription.Add("StrangeMatterCore", "Unstable core. 300% hashing rate.");

		itemHashingRateMultiplier.Add ("BitcoinCore", 1.0f);
		itemHashingRateMultiplier.Add ("ClassicCore", 1.0f);
		itemHashingRateMultiplier.Add ("GoldenCore", 1.25f);
		itemHashingRateMultiplier.Add ("OverclockedCore", 2.0f);
		itemHashingRateMultiplier.Add ("GreenEnergyCore", 1.25f);
		itemHashingRateMultiplier.Add ("StrangeMatterCore", 3f);

		itemPowerRatingMultiplier.Add ("BitcoinCore", 1.0f);
		itemPowerRatingMultiplier.Add ("ClassicCore", 1.0f);
		itemPowerRatingMultiplier.Add ("GoldenCore", 1.0f);
		itemPowerRatingMultiplier.Add ("OverclockedCore", 3.0f);
		itemPowerRatingMultiplier.Add ("GreenEnergyCore", 0.01f);
		itemPowerRatingMultiplier.Add ("StrangeMatterCore", 0.75f);

		// load store content
		if (GameSavingAndLoading.GetGameStarted()) {
			// store purchases
			foreach(var item in GameSavingAndLoading.storeItemBought){
				// Saved flags overwrite the defaults key by key, and a saved key outside the six
				// is added rather than skipped.
				itemBought[item.Key] = item.Value;
			}

			// current core
			string currentCore = GameSavingAndLoading.currentCore;
			// The saved core must be one of the six tags, because Activate looks it up in several
			// dictionaries.
			Activate (currentCore);

		}
	}

	/// <summary>
	/// An unowned item is bought and activated only when UpdateScore accepts the negative price; an
	/// owned item is simply activated again at no cost. Controller.gameRunning is true only for the
	/// length of this call.
	/// </summary>
	public void buyAndActivate(string tag){

		controller.gameRunning = true;

		if (!itemBought [tag] && controller.UpdateScore (-itemPrice [tag])) {
			itemBought [tag] = true;
			Activate (tag);
			GameSavingAndLoading.storeItemBought [tag] = true;
		} else if (itemBought [tag]) {
			Activate (tag);
		} else if(!controller.UpdateScore(-itemPrice[tag]) ) {
			description.text = "NOT ENOUGH BITCOINS.";
		}

		controller.gameRunning = false;
	}

	/// <summary>
	/// GeneralInfo uses these multipliers for its displayed totals, and Controller gets the same
	/// values. The strange-matter flag is cleared for every other tag, so switching away from
	/// StrangeMatterCore turns it off.
	/// </summary>
	public void Activate(string tag){
		setCoreColor (itemCoreColor [tag]);
		generalInfo.powerRatingMultiplier = itemPowerRatingMultiplier [tag];
		generalInfo.hashingRateMultiplier = itemHashingRateMultiplier [tag];

		controller.powerRatingMultiplier = itemPowerRatingMultiplier [tag];
		controller.hashingRateMultiplier = itemHashingRateMultiplier [tag];

		if (tag == "StrangeMatterCore") {
			controller.strangeMatterCoreActive = true;
		} else {
			controller.strangeMatterCoreActive = false;
		}

		// save current store item
		GameSavingAndLoading.currentCore = tag;
	}

	public void ClearDescription(){
		description.text = string.Empty;
	}

	/// <summary>
	/// The description line is followed by either the owned note or the price; for example, an
	/// unowned ClassicCore shows "85 Million BTC" in italics.
	/// </summary>
	public void ShowDescription(string tag){
		string bought = "<i>Already bought. Select to activate.</i>";

		description.text = itemDescription[tag];
		description.text += "\n";

		if (itemBought [tag])
			description.text += bought;
		else
			description.text += "<i>" + formatDouble (itemPrice [tag]) + " BTC</i>";
	}

	/// <summary>
	/// Uses the same layout as ShowDescription, but an unowned item shows a Kreds prompt instead of
	/// a bitcoin price.
	/// </summary>
	public void ShowDescriptionBuyWithKreds(string tag){
		string bought = "<i>Already bought. Select to activate.</i>";

		description.text = itemDescription[tag];
		description.text += "\n";

		if (itemBought [tag])
			description.text += bought;
		else
			description.text += "<i>Buy with Kreds</i>";
	}

	public void PurchaseItemWithKreds(string item){
		// Hands the item name to KongregateAPI; this method itself changes no shop state.
		KongregateAPI.PurchaseItemWithKreds (item);
	}

	bool checkIfBought(string tag){
		return false;
	}

	public void setCoreColor(Color32 color){
		core.GetComponent<Renderer> ().material.color = color;
	}

	/// <summary>
	/// Whole numbers and millions; billions keep up to two decimals, e.g. 3500000000 shows as "3.5 Billion".
	/// </summary>
	string formatDouble(double number){
		// For example, 85000000 gives "85 Million" and 98765432100000 gives "98,765.43 Billion".
		// Any value under a million, including 0, is printed without a suffix.
		string returnNumber = "0.0";

		if (number < 1000000)
			returnNumber = number.ToString ("n0");
		else if (number < 1000000000)
			returnNumber = (number / 1000000).ToString ("n0") + " Million";
		else
			returnNumber = (number / 1000000000).ToString ("#,0.##") + " Billion";
		
		return returnNumber;
	}
}
