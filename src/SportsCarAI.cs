/*
 * Exposes three inspector-tuned values; its Start and Update bodies are empty.
 */
using UnityEngine;

public class SportsCarAI : MonoBehaviour {

    [SerializeField] float acceleration = 5;
    [SerializeField] float normalSpeed = 55;
    [SerializeField] float handling = 12;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
