/*
 * Writes its description into the assigned Text at font size 12 when showDescription is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Info : MonoBehaviour {

	public Text text;
	public string description;
	
	public void showDescription(){
		text.fontSize = 12;
		text.text = description;
	}
}
