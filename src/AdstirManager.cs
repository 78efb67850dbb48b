/*
 * Keeps a single AdstirPlugin-owning object alive across scene loads and shows or hides its ad
 * view on request.
 */
using UnityEngine;

public class AdstirManager : SingletonMonoBehaviour<AdstirManager> {

	AdstirPlugin adstir;

	public AdstirManager() {
	}

	public void Awake() {
		// Only the registered singleton survives; any later copy destroys itself before it creates
		// a plugin.
		if (this != SingletonMonoBehaviour<AdstirManager>.Instance) {
			Destroy( gameObject );
			return;
		}

		adstir = new AdstirPlugin();

		DontDestroyOnLoad( gameObject );
	}

	public void show() {
		adstir.OnEnable();
	}

	public void hide() {
		adstir.OnDisable();
	}
}
