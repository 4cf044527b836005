using UnityEngine;

public class Particles : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.L)){
			GetComponent<ParticleSystem>().Play();
		}
	}
}
