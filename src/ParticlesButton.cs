/*
 * Flips whether particles are drawn, starting from on, swaps the button sprite to match and passes
 * the flag to the Controller on the assigned game controller object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticlesButton : MonoBehaviour {

	public Sprite particlesSprite;
	public Sprite noParticlesSprite;
	public Image targetImage;
	public GameObject gameController;

	private bool drawParticles;
	
	// Use this for initialization
	void Start () {
		drawParticles = true;
	}

	public void ToggleDrawParticles(){
		drawParticles = !drawParticles;
		targetImage.sprite = drawParticles ? particlesSprite : noParticlesSprite;
		gameController.GetComponent<Controller> ().drawParticles = drawParticles;
	}
}
