/*
 * Spins the object around its local up axis at speed degrees per second.
 */
using UnityEngine;

public class CoreMovement : MonoBehaviour
{
    public float speed;
    public Controller controller;
    public MouseClickMiner mouseClickMiner;

    void Update()
    {
        transform.Rotate(Vector3.up * speed * Time.deltaTime);
	}
}
