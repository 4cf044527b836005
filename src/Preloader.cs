/*
 * Shows the loading screen and then loads a scene by name or by build index; on start it loads
 * build index 1.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		LoadLevel (1);
	}

	public static void LoadLevel(string sceneName) {
		LoadingScreen.show ();

		SceneManager.LoadScene (sceneName);
	}
	
	public static void LoadLevel(int sceneIndex) {
		LoadingScreen.show ();

		SceneManager.LoadScene (sceneIndex);
	}

}
