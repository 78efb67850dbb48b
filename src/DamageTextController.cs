/*
 * Shows a red damage number that rises at a fixed upward speed. After 0.8 seconds it deactivates
 * itself and passes itself to the callback given to ShowText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DamageTextController : MonoBehaviour {
	public Text text;
	Rigidbody2D rigid;
	System.Action<DamageTextController> callback;
	
	void Awake(){
		rigid = GetComponent<Rigidbody2D>();

		text.text = string.Empty;
		text.color = Color.red;
	}
	public void ShowText(long damage, Vector2 position , Action<DamageTextController> callback){
		this.callback = callback;
		// The object is activated before StartCoroutine runs, because a coroutine cannot start on
		// an inactive object.
		Active = true;
		text.text = damage.ToString ();
		transform.position = position;

		rigid.velocity = Vector2.up * 10;

		StartCoroutine (EnableTimeCount ());
	}

	IEnumerator EnableTimeCount(){
		yield return new WaitForSeconds (0.8f);
		Active = false;
		callback (this);
	}

	public bool Active{
		get{return gameObject.activeSelf;}
		set{ gameObject.SetActive(value);}
	}
}
