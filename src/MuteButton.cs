/*
 * Toggles mute on a list of audio sources and swaps the button image to match. The muted flag
 * starts false, and each toggle writes the same mute value to every listed source, so all of them
 * stay in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour {

	public Sprite mutedSprite;
	public Sprite unmutedSprite;
	public Image targetImage;
	public List<AudioSource> audioSources;

	private bool muted;
	
	// Use this for initialization
	void Start () {
		muted = false;
	}
	
	public void ToggleMute(){
		if (muted) {
			Unmute ();
		} else {
			Mute ();
		}
	}

	void Mute(){
		muted = true;
		foreach (AudioSource audioSource in audioSources)
			audioSource.mute = true;
		targetImage.sprite = mutedSprite;
	}

	void Unmute(){
		muted = false;
		foreach (AudioSource audioSource in audioSources)
			audioSource.mute = false;
		targetImage.sprite = unmutedSprite;
	}
}
