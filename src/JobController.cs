/*
 * Building scene controller: on start it fades out the incoming curtain and plays its music, and
 * menu selections play a click and change to the named scene.
 */
using UnityEngine;
using SmartLocalization;

public class JobController : SceneBaseController {
	
	public override void Awake() {
		base.Awake();//スーパークラスの実行処理削除できない
		//保存用Singleton！
		GameManager gameManager=  GameManager.Instance;
	}
	
	public override void Start() {
		base.Start();//スーパークラスの実行処理削除できない
		SingletonMonoBehaviour<SceneManager>.Instance.DismissCarten();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("bgm_building");
	}
	public void OnMenuSelected (string sceneName) {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
		SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel (sceneName);
	}	

}
