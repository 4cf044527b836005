/*
 * Unlocks achievements when counters held in its public fields reach fixed thresholds.
 * CheckAchievements runs once a second and also on every score change the controller makes, and
 * each achievement not yet unlocked whose threshold is met is unlocked once. Images and unlocked
 * flags are parallel lists, found by a substring of the image name. Unlocking recolours the image,
 * shows a popup, plays a sound and submits the name through KongregateAPI, which also receives
 * periodic score statistics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsManager : MonoBehaviour
{
	public Image achievementPopup;
	Animator popupAnimator;
	public List<Image> achievements;
	/// <summary>
	/// Filled in Awake with one false per image, so unlocked[i] describes achievements[i].
	/// </summary>
	public List<bool> unlocked;
	public int CPUAmmount = 0;
	public int GPUAmmount = 0;
	public int FPGAAmmount = 0;
	public int ASICAmmount = 0;
	public int MPAmmount = 0;
	public int CCAmmount = 0;
	public double bitcoins = 0;
	public double hashingRate = 0;
	public double powerRating = 0;
	public double efficiency = 0;
	[SerializeField] int totalMiners;
	public AudioSource SFX;
	public AudioClip achievementUnlockedSFX;

	private void Awake()
	{	
		// The popup image must carry an Animator; its "Show" bool drives showing and hiding.
		popupAnimator = achievementPopup.GetComponent<Animator>();

		foreach(Image image in achievements)
		{			
			unlocked.Add(false);
		}

		// The first check runs at once, then every second.
		InvokeRepeating("CheckAchievements", 0f, 1f);
	}

	private void Start()
	{
		KongregateAPI.SubmitData("GameLoaded", 1);
		// Score statistics go out first after 120 seconds, then every 60.
		InvokeRepeating("SendScoreToKongregate", 120f, 60f);
	}

	public void CheckAchievements()
	{
		// Sum of the six miner counts, recomputed on each pass from the per-type fields.
		totalMiners = (CPUAmmount + GPUAmmount + FPGAAmmount + ASICAmmount + MPAmmount + CCAmmount);

		//Bitcoin
		if(!CheckIfUnlocked("Bitcoin1"))
		{
			// Each block skips the threshold test once its achievement is unlocked, so the popup,
			// sound and submission fire only once per achievement. Several thresholds crossed in
			// one pass unlock together, and the last one's sprite ends up in the popup.
			if(bitcoins >= 100)
			{
				UnlockAchievement("Bitcoin1");
			}
		}
		if(!CheckIfUnlocked("Bitcoin2"))
		{
			if(bitcoins >= 10000)
			{
				UnlockAchievement("Bitcoin2");
			}
		}
		if(!CheckIfUnlocked("Bitcoin3"))
		{
			if(bitcoins >= 1000000)
			{
				UnlockAchievement("Bitcoin3");
			}
		}
		if(!CheckIfUnlocked("Bitcoin4"))
		{
			if(bitcoins >= 1000000000)
			{
				UnlockAchievement("Bitcoin4");
			}
		}
		if(!CheckIfUnlocked("Bitcoin5"))
		{
			// This threshold exceeds int range, which still compares correctly because bitcoins is
			// a double and the literal is a long.
			if(bitcoins >= 10000000000)
			{
				UnlockAchievement("Bitcoin5");
			}
		}

		//Efficiency
		if(!CheckIfUnlocked("Efficiency1"))
		{
			if(efficiency >= 100)
			{
				UnlockAchievement("Efficiency1");
			}
		}
		if(!CheckIfUnlocked("Efficiency2"))
		{
			if(efficiency >= 10000)
			{
				UnlockAchievement("Efficiency2");
			}
		}
		if(!CheckIfUnlocked("Efficiency3"))
		{
			if(efficiency >= 100000)
			{
				UnlockAchievement("Efficiency3");
			}
		}

		//HashingRate
		if(!CheckIfUnlocked("HashingRate1"))
		{
			if(hashingRate >= 1000)
			{
				UnlockAchievement("HashingRate1");
			}
		}
		if(!CheckIfUnlocked("HashingRate2"))
		{
			if(hashingRate >= 1000000)
			{
				UnlockAchievement("HashingRate2");
			}
		}
		if(!CheckIfUnlocked("HashingRate3"))
		{
			if(hashingRate >= 1000000000)
			{
				UnlockAchievement("HashingRate3");
			}
		}
		if(!CheckIfUnlocked("HashingRate4"))
		{
			if(hashingRate >= 10000000000)
			{
				UnlockAchievement("HashingRate4");
			}
		}
		if(!CheckIfUnlocked("HashingRate5"))
		{
			if(hashingRate >= 100000000000)
			{
				UnlockAchievement("HashingRate5");
			}
		}

		//PowerRating
		if(!CheckIfUnlocked("PowerRating1"))
		{
			if(powerRating >= 1000)
			{
				UnlockAchievement("PowerRating1");
			}
		}
		if(!CheckIfUnlocked("PowerRating2"))
		{
			if(powerRating >= 1000000)
			{
				UnlockAchievement("PowerRating2");
			}
		}
		if(!CheckIfUnlocked("PowerRating3"))
		{
			if(powerRating >= 10000000)
			{
				UnlockAchievement("PowerRating3");
			}
		}
		if(!CheckIfUnlocked("PowerRating4"))
		{
			if(powerRating >= 100000000)
			{
				UnlockAchievement("PowerRating4");
			}
		}
		if(!CheckIfUnlocked("PowerRating5"))
		{
			if(powerRating >= 1000000000)
			{
				UnlockAchievement("PowerRating5");
			}
		}

		//CPUAmmount
		if(!CheckIfUnlocked("CPUAmmount1"))
		{
			if(CPUAmmount >= 100)
			{
				UnlockAchievement("CPUAmmount1");
			}
		}

		//GPUAmmount
		if(!CheckIfUnlocked("GPUAmmount1"))
		{
			if(GPUAmmount >= 100)
			{
				UnlockAchievement("GPUAmmount1");
			}
		}

		//FPGAAmmount
		if(!CheckIfUnlocked("FPGAAmmount1"))
		{
			if(FPGAAmmount >= 100)
			{
				UnlockAchievement("FPGAAmmount1");
			}
		}

		//ASICAmmount
		if(!CheckIfUnlocked("ASICAmmount1"))
		{
			if(ASICAmmount >= 100)
			{
				UnlockAchievement("ASICAmmount1");
			}
		}

		//MPAmmount
		if(!CheckIfUnlocked("MPAmmount1"))
		{
			if(MPAmmount >= 100)
			{
				UnlockAchievement("MPAmmount1");
			}
		}

		//CCAmmount
		if(!CheckIfUnlocked("CCAmmount1"))
		{
			if(CCAmmount >= 100)
			{
				UnlockAchievement("CCAmmount1");
			}
		}	
		
		//TotalMiners
		if(!CheckIfUnlocked("TotalMiners"))
		{
			// Counts all miner types together: for example 400 CPUs plus 600 GPUs reach the 1000
			// needed.
			if(totalMiners >= 1000)
			{
				UnlockAchievement("TotalMiners");
			}
		}
}

	private void UnlockAchievement(string achievementName)
	{
		// Picks the first image whose name contains the given string, so each achievement name
		// must appear in its own image's name. With no match FindIndex returns -1 and the indexer
		// throws.
		int index = achievements.FindIndex(x => x.name.Contains(achievementName));
		achievements[index].color = new Color(255, 255, 255, 255);
		unlocked[index] = true;

		ShowPopup(achievementName);		
		// Each unlock queues its own HidePopup call 3.5 seconds out.
		Invoke("HidePopup", 3.5f);
		SFX.PlayOneShot(achievementUnlockedSFX, 0.333f);

		KongregateAPI.SubmitData(achievementName, 1);
	}

	private bool CheckIfUnlocked(string achievementName)
	{
		int index = achievements.FindIndex(x => x.name.Contains(achievementName));
		// Uses the same name lookup as UnlockAchievement, so both resolve a name to the same
		// index.
		return unlocked[index];
	}

	private void ShowPopup(string achievementName)
	{
		Image image = achievements.Find(x => x.name.Contains(achievementName));
		Sprite sprite = image.sprite;

		achievementPopup.sprite = sprite;
		popupAnimator.SetBool("Show", true);
	}

	private void HidePopup()
	{		
		popupAnimator.SetBool("Show", false);
	}

	private void SendScoreToKongregate()
	{
		// Sent as truncated whole millions: 2,750,000 bitcoins submits 2. Efficiency is likewise
		// truncated to an int.
		KongregateAPI.SubmitData("MillionsOfBitcoins", (int)(bitcoins / 1000000f));
		KongregateAPI.SubmitData("Efficiency", (int)(efficiency));
	}
}
