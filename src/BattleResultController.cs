/*
 * Result scene controller: it plays the town music and fades out the curtain left by the scene
 * change, and menu buttons switch to a scene by name with a click sound. Leaving the scene unloads
 * unused assets and forces a garbage collection.
 */
using UnityEngine;
using SmartLocalization;

public class BattleResultController : SceneBaseController {

	public override void Awake() {
		base.Awake();//スーパークラスの実行処理削除できない
		//保存用Singleton！
		GameManager gameManager=  GameManager.Instance;
	}
	
	public override void Start() {
		base.Start();//スーパークラスの実行処理削除できない
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("bgm_town");
		SingletonMonoBehaviour<SceneManager>.Instance.DismissCarten();
	}
	
	public void OnMenuSelected (string sceneName) {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
		SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel (sceneName);
	}
	
	/**
	 * シーンが消去されるタイミング
	 */
	public void OnDestroy(){
		Debug.Log ("OnDestroy");
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Debug.Log ("OnDestroy GC compleate");
	}
}
