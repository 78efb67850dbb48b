/*
 * Keeps the most recent trigger collider entered, and clears it on any exit.
 */
using UnityEngine;

public class CheckCollider : MonoBehaviour {
	public Collider2D lastObject;

	void Awake(){
	}

	void Start () {
	}
	
	void OnTriggerEnter2D(Collider2D other){
		lastObject = other;
	}
	void OnTriggerExit2D(Collider2D other){
		lastObject = null;
	}
}
