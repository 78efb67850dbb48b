using UnityEngine;

/// <summary>
/// Empty behaviour, only a component marker for menu entries.
/// </summary>
public class MenuListNode : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
