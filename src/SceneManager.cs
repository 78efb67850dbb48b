/*
 * Persistent scene switcher that fades a full-screen curtain image. GoToLevel loads the next scene
 * in the background while raising the curtain's alpha, then activates the scene once loading is
 * ready and the curtain is opaque. The next scene calls DismissCarten to fade it out, which
 * returns the status to Normal and permits the next change. Duplicates destroy themselves in
 * Awake, so only the first instance survives scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class SceneManager : SingletonMonoBehaviour<SceneManager> {

	/// <summary>
	/// Alpha step per frame, so a full fade in or out takes about five frames.
	/// </summary>
	private const float CARTEN_SPEED = 0.2f;

	private enum SceneStatus {
		Normal,//通常状態
		SceneChanging,//シーン切り替え中
	}
	private SceneStatus sceneStatus;
	private Image carten;
	public System.Action OnDismissCarten;
	public System.Action OnShowCarten;
	
	public void Awake(){
		if( this != SceneManager.Instance){
			Destroy(this.gameObject);
			return;
		}
		//共通の変数初期化
		this.sceneStatus = SceneStatus.Normal;
		this.carten = GetComponent<Image>();
		carten.enabled = true;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void Start(){
	}	
	
	IEnumerator DismissCartenRoutine(){
		Debug.Log ("Carten Enabled?" + carten.enabled);
		// The alpha can step below 0, which also ends the loop; the status returns to Normal only
		// after the fade.
		while (carten.color.a > 0) {
			Color color = carten.color;
			if( color.a > 0){
				color.a -= CARTEN_SPEED;
				carten.color = color;
			}
			yield return new WaitForEndOfFrame ();
		}
		this.sceneStatus = SceneStatus.Normal;
		Debug.Log ("OnCartenDismiss called");
		if (this.OnDismissCarten != null) {
			this.OnDismissCarten();
		}
		carten.enabled = false;
		yield return null;
	}
	
	IEnumerator ChangeLevel(string nextLevelName){
		Debug.Log ("sceneStatus:" + this.sceneStatus);
		// A request made while a change or fade is still running is dropped, not queued.
		if (this.sceneStatus != SceneStatus.Normal) {
			Debug.Log ("sceneStatus != Normal");
			yield break;
		} else {
			carten.enabled = true;
			sceneStatus = SceneStatus.SceneChanging;
			AsyncOperation ao = Application.LoadLevelAsync(nextLevelName);
			// With activation held back, Unity stops loading progress at 0.9, which is why the
			// loop waits for 0.9 and not 1.
			ao.allowSceneActivation = false;
			//正しいLevel名か、ビルドセッティングで登録されているか？
			Debug.Log ("nextLevelName:" + nextLevelName);
			while(ao.progress < 0.9f||carten.color.a < 1) {
				Color color = carten.color;
				if( color.a < 1){
					color.a += CARTEN_SPEED;
					carten.color = color;
				}
				Debug.Log ("ChangeLevel progress:"+ao.progress);
				yield return new WaitForEndOfFrame();
			}
			Debug.Log ("Loading Compleate");
			if(this.OnShowCarten != null){
				this.OnShowCarten();
			}
			// The scene status stays SceneChanging until DismissCarten is called from the next
			// scene, which must happen or later changes are refused.
			ao.allowSceneActivation = true;
		}
		yield return null;
	}
	
	public void GoToLevel(string name){
		StartCoroutine( ChangeLevel(name));
	}
	public void DismissCarten(){
		StartCoroutine(DismissCartenRoutine());
	}
	
	/// <summary>
	/// False from the start of a scene change until the next curtain fade finishes.
	/// </summary>
	public bool isEnableChangeLevel(){
		return this.sceneStatus == SceneStatus.Normal;
	}
}
