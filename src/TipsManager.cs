/*
 * Shows onboarding tip images in five stages as the score grows, each stage at most once, over a
 * shared background. A lock keeps tips from being shown or hidden too early: it is set in Start,
 * released two seconds after Init and set again for one second after each stage appears.
 * ReleaseLock is called by name through Invoke, so renaming it stops the release. The stages use
 * tip images 0 to 6, so the list needs at least seven.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class TipsManager : MonoBehaviour {
	
	public Image background;
	public List<Image> tips;
	private List<bool> tipsShown;

	[HideInInspector]
	public bool locked;

	// Use this for initialization
	void Start () {
		locked = true;

		tipsShown = new List<bool> ();
		tipsShown.Add (false);
		tipsShown.Add (false);
		tipsShown.Add (false);
		tipsShown.Add (false);
		tipsShown.Add (false);
	}

	public void Init(){
		Invoke ("ReleaseLock", 2f);
	}

	/// <summary>
	/// At most one stage appears per call: the first unshown stage whose threshold the score meets,
	/// checked in order. With a score of 5.5 and nothing shown yet, the first four stages appear
	/// over four successive calls at least a second apart.
	/// </summary>
	public void showTips(double score){
		if (!locked) {
			if (score >= 0 && !tipsShown [0]) {
				showTips1 ();
				tipsShown [0] = true;
				locked = true;
				Invoke ("ReleaseLock", 1.0f);
			} else if (score >= 0.05 && !tipsShown [1]) {
				showTips2 ();
				tipsShown [1] = true;
				locked = true;
				Invoke ("ReleaseLock", 1.0f);
			} else if (score >= 0.42 && !tipsShown [2]) {
				showTips3 ();
				tipsShown [2] = true;
				locked = true;
				Invoke ("ReleaseLock", 1.0f);
			} else if (score >= 5.0 && !tipsShown [3]) {
				showTips4 ();
				tipsShown [3] = true;
				locked = true;
				Invoke ("ReleaseLock", 1.0f);
			} else if (score >= 6.0 && !tipsShown [4]) {
				showTips5 ();
				tipsShown [4] = true;
				locked = true;
				Invoke ("ReleaseLock", 1.0f);
			}
		}
	}

	void showTips1(){
		background.GetComponent<Image> ().enabled = true;
		tips [0].GetComponent<Image> ().enabled = true;
		tips [1].GetComponent<Image> ().enabled = true;
	}

	void showTips2(){
		background.GetComponent<Image> ().enabled = true;
		tips [2].GetComponent<Image> ().enabled = true;
	}

	void showTips3(){
		background.GetComponent<Image> ().enabled = true;
		tips [3].GetComponent<Image> ().enabled = true;
	}

	void showTips4(){
		background.GetComponent<Image> ().enabled = true;
		tips [4].GetComponent<Image> ().enabled = true;
		tips [5].GetComponent<Image> ().enabled = true;
	}

	void showTips5(){
		background.GetComponent<Image> ().enabled = true;
		tips [6].GetComponent<Image> ().enabled = true;
	}

	public void hideTips(){
		if (!locked) {
			foreach (Image tip in tips) {
				tip.GetComponent<Image> ().enabled = false;
			}

			background.GetComponent<Image> ().enabled = false;
		}
	}


	void ReleaseLock(){
		locked = false;
	}
}
