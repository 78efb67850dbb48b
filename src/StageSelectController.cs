/*
 * Stage selection scene. Start builds one list button per reachable enemy, in reverse of the
 * manager's order, then calls DismissCarten and starts town music. Picking a stage or pressing
 * back changes scene, gated by SceneManager's isEnableChangeLevel. status becomes Loading on the
 * first accepted press, so later presses are ignored. The chosen enemy id reaches the Battle scene
 * through GameManager's Intent dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageSelectController : SceneBaseController {

	public enum Status
	{
		Normal,
		Loading,
	}

	public Status status;
	public StageListNode StageListNodePrefab;
	public RectTransform Content;
	public RectTransform UI;
    public TextDialog TextDialogPrefab;

    private GameManager gameManager = null;

    public override void Awake() {
        base.Awake ();
		gameManager = GameManager.Instance;
        status = Status.Normal;
    }

	public override void Start()
	{

		base.Start();
		// Reverse acts on this new list, so the collection returned by getEnemys keeps its order.
		var enemylist = new List<EnemyDto>(EnemyManager.Instance.getEnemys());
		enemylist.Reverse();
		foreach (var enemy in enemylist)
		{
			// Shows cleared stages plus the next one: with ClearEnemyId 3, enemies with Id up to 4
			// appear.
			if (SaveManager.Instance.ClearEnemyId + 1 >= enemy.Id)
			{
				var node = Instantiate<StageListNode>(StageListNodePrefab);
				node.SetParams(enemy, this);
				// Passing false drops the prefab's world position so the node takes its place in
				// the Content layout.
				node.transform.SetParent(this.Content, false);
			}
		}

		SingletonMonoBehaviour<SceneManager>.Instance.DismissCarten();

		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("bgm_town");
	}

	public void OnStageSelected(EnemyDto dto)
	{
		Debug.Log("SELECT Enemy:" + dto.Name);
		if (!SingletonMonoBehaviour<SceneManager>.Instance.isEnableChangeLevel())
		{
			return;
		}


		// The click sound plays before the Loading check, so repeat taps still sound but start no
		// second scene change.
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
		if (status == Status.Loading) return;
		status = Status.Loading;


		gameManager.Intent["EXTRA_ENEMY_ID"] = dto.Id;
		SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Battle");

	}

    void Update()
    {
        
    }

	public void OnClickedBuckButton()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_cancel");
		if (status == Status.Loading) return;
		if (!SingletonMonoBehaviour<SceneManager>.Instance.isEnableChangeLevel())
		{
			return;
		}
		status = Status.Loading;
		SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Main");
	}
}
