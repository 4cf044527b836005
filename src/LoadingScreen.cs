/*
 * Keeps one loading image alive across scene loads. The first instance adds a hidden GUITexture
 * and persists, while later copies destroy themselves, and each frame hides the image when no
 * level is loading.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public Texture2D texture;
	private static LoadingScreen instance;
 
	void Awake()
	{
		if(instance)
		{
			Destroy(gameObject);
			hide();
		}
		
		else
		{
			instance = this;
			gameObject.AddComponent<GUITexture>().enabled = false;
			GetComponent<GUITexture>().texture = texture;
			// A GUITexture is positioned in viewport space, so (0.5, 0.5) centres it.
			transform.position = new Vector3(0.5f, 0.5f, 1);
			DontDestroyOnLoad(this);
		}
	}
 
	void Update()
	{
		if(!Application.isLoadingLevel)
		{
			hide();
		}
	}
 
	public static void show()
	{
		if(!InstanceExists())
		{
			return;
		}

		instance.GetComponent<GUITexture>().enabled = true;
	}
 
	public static void hide()
	{
		if(!InstanceExists())
		{
			return;
		}

		instance.GetComponent<GUITexture>().enabled = false;
	}

	static bool InstanceExists()
	{
		return instance != null;
	}
}
