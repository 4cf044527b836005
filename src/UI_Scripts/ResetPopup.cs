/*
 * Shows or hides the assigned popup object by setting its active state.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

namespace UI_Scripts
{
	public class ResetPopup : MonoBehaviour {
		
		public GameObject popup;
		
		public void ShowResetPopup(){
			popup.SetActive(true);
		}
		
		public void HideResetPopup(){
			popup.SetActive(false);
		}

	}
}
