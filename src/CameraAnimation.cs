/*
 * Moves the main camera between main menu, gameplay and overview by setting two bools on the
 * camera's Animator and playing a transition sound. Gameplay is the state with both bools false.
 */
using UnityEngine;

public class CameraAnimation : MonoBehaviour
{
	Camera camera;
	Animator animator;
	public AudioSource SFX;		
	public AudioClip transitionSFX;	

	void Awake()
	{
		camera = Camera.main;
		animator = camera.GetComponent<Animator>();
	}

	public void MoveToGameplay()
	{
		animator.SetBool("Main Menu", false);		
		animator.SetBool("Overview", false);
		SFX.PlayOneShot(transitionSFX);
	}

	public void MoveToMainMenu(bool playSound = true)
	{
		animator.SetBool("Overview", false);
		animator.SetBool("Main Menu", true);
		if(playSound)
		{
			SFX.PlayOneShot(transitionSFX);
		}
	}
	
	public void MoveToOverview()
	{
		animator.SetBool("Main Menu", false);				
		animator.SetBool("Overview", true);
		SFX.PlayOneShot(transitionSFX);
	}
}
