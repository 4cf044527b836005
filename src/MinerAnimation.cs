/*
 * Declares an Animator field; its Awake and Start bodies are empty.
 */
using UnityEngine;

public class MinerAnimation : MonoBehaviour
{
    Animator animator;

	void Awake()
	{

	}
	

	void Start()
	{
		
	}
}
