/*
 * Places a unit at a random point on a sphere of radius radio around the world origin. Each frame
 * it turns to face the target and orbits it about a random axis.
 */
using UnityEngine;

public class UnitMovement : MonoBehaviour {

	public Transform target;
	public float angularSpeed;
	public float radio;

	private Vector3 rotationAxis;

	// Update is called once per frame
	void Update () {
		Vector3 direction = target.position - transform.position;
		transform.rotation = Quaternion.LookRotation (direction);
		transform.RotateAround (target.position, rotationAxis, angularSpeed * Time.deltaTime);
	}

	void Start(){
		CalculateInitialPos ();
		CalculateRotationAxis ();
		CalculateAngularSpeed ();
	}

	void CalculateInitialPos(){
		float x, y, z;

		// z fills in the rest so the point lies on the sphere, and it is never negative; for
		// example, radio 5, x 3 and y 0 give z 4.
		x = Random.Range (-radio, radio);
		y = Mathf.Sqrt (radio * radio - x * x);
		y = Random.Range (-y, y);
		z = Mathf.Sqrt (radio * radio - x * x - y * y);

		transform.position = new Vector3 (x, y, z);
	}

	void CalculateRotationAxis() {
		rotationAxis = new Vector3 (Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f));
	}

	void CalculateAngularSpeed(){
		angularSpeed += Random.Range (-0.5f, 0.5f);
		if ((int)Random.Range (0.0f, 2.0f) == 1.0f)
			angularSpeed *= -1;
	}
}
