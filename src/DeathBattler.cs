/*
 * Animates a defeated battler: it shows the battler's sprite, throws it left and upward with a
 * random impulse while spinning, then hides it after two seconds and passes itself to the
 * callback.
 */
using System;
using UnityEngine;
using System.Collections;

public class DeathBattler : MonoBehaviour {	
	public SpriteRenderer spriteRenderer;
	public Rigidbody2D rigidbody2d;
	System.Action<DeathBattler> callback;
	
	void Awake(){
		rigidbody2d.centerOfMass = new Vector2 (0.5f, -0.5f);
	}
	public void Show(BattlerDto dto, Vector2 position, Action<DeathBattler> callback){
		this.callback = callback;
		Active = true;

		spriteRenderer.sprite = SpriteManager.Instance.GetPerson (dto.Id);
		transform.position = position;
		
		// Velocity is cleared first so leftover motion from an earlier show does not add to the
		// new impulse.
		rigidbody2d.velocity = Vector2.zero;
		// The impulse's x is a random value from -5 to -2.5 and its y is a random value from 1.5
		// to 10.
		rigidbody2d.AddForce(new Vector2 (-UnityEngine.Random.Range (2.5f, 5f), UnityEngine.Random.Range (+1.5f, +10f)), ForceMode2D.Impulse);

		rigidbody2d.angularVelocity = 700;

		StartCoroutine (EnableTimeCount ());
	}
	
	IEnumerator EnableTimeCount(){
		yield return new WaitForSeconds (2f);
		Active = false;
		callback (this);
	}
	
	public bool Active{
		get{return gameObject.activeSelf;}
		set{ gameObject.SetActive(value);}
	}
}
