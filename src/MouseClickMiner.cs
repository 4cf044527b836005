using UnityEngine;

/// <summary>
/// Mines one click's worth of coins when the left button is pressed while the pointer is over this
/// object's collider.
/// </summary>
public class MouseClickMiner : MonoBehaviour {

	public MouseClickUpgrader upgrader;
	public double hashingRate;
	private double miningRate;
	private bool hit;
	private RaycastHit hitInfo;
	private GameObject sparks;

	public AudioSource SFX;
	public AudioClip pickSFX;

	private void Mine() {
		hashingRate = upgrader.currentRate;
		// Upgrader rates are scaled down by 1000 before scoring, so a rate of 500 adds 0.5 per
		// click.
		miningRate = hashingRate / 1000.0;

		Vector3 mousePos2D = Input.mousePosition;

		// convert screen space mouse position to mouse position in world space
		Vector3 rayPositionStart = Camera.main.ScreenToWorldPoint(new Vector3(mousePos2D.x, mousePos2D.y, Camera.main.nearClipPlane));
		// The line ends at a world depth of 4 from the camera, so the Core must sit within that
		// range to be hit.
		Vector3 rayPositionEnd = Camera.main.ScreenToWorldPoint (new Vector3(mousePos2D.x, mousePos2D.y, 4f));

		// bitmask for Core layer
		int layerMask = 1 << LayerMask.NameToLayer("Core");

		hit = Physics.Linecast (rayPositionStart, rayPositionEnd, out hitInfo, layerMask);
		if (hit) {
			sparks = (GameObject)Instantiate (Resources.Load ("Prefabs/Mouse Click Sparks"));
			sparks.transform.parent = transform;
			sparks.transform.position = hitInfo.point; 

			// make sparks point in the correct direction
			Vector3 dirPointToCamera = rayPositionStart - sparks.transform.position;
			sparks.transform.rotation = Quaternion.LookRotation (dirPointToCamera);

			sparks.GetComponent<ParticleSystem> ().Play ();

			// Sound plays only while the controller reports the game as running; sparks appear
			// regardless.
			if(upgrader.controller.gameRunning){
				SFX.PlayOneShot (pickSFX, 0.25f);
			}
		}

		// The score is credited on every click over this object, even when the line misses the
		// Core layer.
		upgrader.controller.UpdateScore (miningRate);
	}

	// runs every frame the mouse is over the object
	void OnMouseOver() {
		if(Input.GetMouseButtonDown(0)) {
			Mine ();
		}
	}
}
