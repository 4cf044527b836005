/*
 * Shows and hides six UI canvases, each through an Animator on the canvas with an "Enabled" bool.
 * The canvas's animator controls how it appears and disappears, and each method sets one bool and
 * does nothing else.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Each canvas needs an Animator whose controller has an "Enabled" bool parameter.
	/// </summary>
	public Canvas HUDCanvas, MainMenuCanvas, AchievementsCanvas, OverviewCanvas, StoreCanvas, CreditsCanvas;

	public void EnableHUD()
	{
		HUDCanvas.GetComponent<Animator>().SetBool("Enabled", true);
	}

	public void DisableHUD()
	{
		HUDCanvas.GetComponent<Animator>().SetBool("Enabled", false);
	}

	public void EnableOverview()
	{
		OverviewCanvas.GetComponent<Animator>().SetBool("Enabled", true);
	}

	public void DisableOverview()
	{
		OverviewCanvas.GetComponent<Animator>().SetBool("Enabled", false);
	}

	public void EnableMainMenu()
	{
		MainMenuCanvas.GetComponent<Animator>().SetBool("Enabled", true);
	}

	public void DisableMainMenu()
	{
		MainMenuCanvas.GetComponent<Animator>().SetBool("Enabled", false);
	}

	public void EnableAchievements()
	{
		AchievementsCanvas.GetComponent<Animator>().SetBool("Enabled", true);
	}

	public void DisableAchievements()
	{
		AchievementsCanvas.GetComponent<Animator>().SetBool("Enabled", false);
	}

	public void EnableStore()
	{
		StoreCanvas.GetComponent<Animator>().SetBool("Enabled", true);
	}

	public void DisableStore()
	{
		StoreCanvas.GetComponent<Animator>().SetBool("Enabled", false);
	}

	public void EnableCredits()
	{
		CreditsCanvas.GetComponent<Animator>().SetBool("Enabled", true);
	}

	public void DisableCredits()
	{
		CreditsCanvas.GetComponent<Animator>().SetBool("Enabled", false);
	}
}
