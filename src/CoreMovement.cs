using UnityEngine;

/// <summary>
/// Turns the object about its local Y axis at speed degrees per second, whatever the frame rate.
/// </summary>
public class CoreMovement : MonoBehaviour
{
    public float speed;
    public Controller controller;
    public MouseClickMiner mouseClickMiner;

    void Update()
    {
        transform.Rotate(new Vector3(0, 1, 0) * speed * Time.deltaTime);
	}
}
