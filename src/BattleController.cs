/*
 * Runs one battle scene. On wake it reads the saved battler groups, caps how many units each group
 * sends out, picks the enemy from the intent or the last boss, and pools death effects. Start
 * spawns the monster and a coroutine that sends battlers out one per frame. Battler and monster
 * death events move the status from Normal to Clear or Failed, as does the escape button. That
 * change shows the result dialog, which writes rewards, experience and losses to the save; each
 * caller first checks for Normal, so this happens at most once. Closing the dialog goes to the
 * BattleResult scene with the death counts in the intent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using SmartLocalization;


public class BattleController : SceneBaseController {
	/**
	 *画面の状態
	 */
	public enum Status{
		Normal,//通常
		Clear,//戦闘クリアメッセージ表示中
		Failed,//GameOverメッセージ表示中
		Loading,//読み込み中
	}
	/// <summary>
	/// Only while this is Normal can a monster death, the last battler's death or the escape button
	/// end the battle, and the sortie coroutine stops spawning once it leaves Normal.
	/// </summary>
	public Status status;

	/// <summary>
	/// Intent key whose value must be a boxed int enemy Id; without it the last boss is fought.
	/// </summary>
	public const string EXTRA_ENEMY_ID = "EXTRA_ENEMY_ID";
	
	public RectTransform StarFlowerPrefab;
	public BattlerController battlerPrefab;
	public MonsterController monsterPrefab;
	public ResultDialog ResultDialogPrefab;
	public DeathBattler deathBattlerPrefab;	
	public RectTransform DialogUIParent;
	public BattlerStatusBoard battlerStatusBoard;
	
	
	private GameManager gameManager;
	private List<BattlerDto> battlerDtos;
	/// <summary>
	/// Deaths per battler Id during this battle, later added to Exp and subtracted from Count and
	/// Population when the result is saved.
	/// </summary>
	private Dictionary<int, long> battlerExpDic;
	private EnemyDto enemyDto;
	private List<BattlerController> battlers;
	private MonsterController monster;
	
	//表示される前のBattlerのインデックス
	private int charaIndex;
	//それぞれー何個ずついるか
	private long charaMaxIndex;
	//キャラステータスのID,必要数
	private Dictionary<int,long> battlerMaxDic;
	/// <summary>
	/// Set only when this clear beats an enemy Id above the saved ClearEnemyId, so the all-clear
	/// and review dialogs follow first clears only.
	/// </summary>
	private bool clearFlag;
	/// <summary>
	/// Inactive death effects; one is taken from the front per shown death and added back through
	/// the effect's finish callback.
	/// </summary>
	private List<DeathBattler> deathBattlers;
	
	private LanguageManager languageManager;
	
	public override void Awake() {
		base.Awake();
		this.gameManager = GameManager.Instance;
		this.languageManager = LanguageManager.Instance;
		this.battlerDtos = new List<BattlerDto>(SaveManager.Instance.GetBattlers ());
		this.battlerExpDic = new Dictionary<int, long>();
		this.battlerMaxDic = new Dictionary<int, long>();
		this.charaIndex = 0; 
		
		// Total units over all groups, the denominator for each group's share; groups with Count 0
		// take the first branch and are never divided.
		long count =  battlerDtos.Sum(v => v.Count);
		foreach(BattlerDto dto in battlerDtos){
			battlerExpDic[dto.Id] = 0;
			long total = dto.Count;
			if(total == 0){
				battlerMaxDic[dto.Id] = 0;
			}else{
				// Each group gets its rounded share of Const.MAX_BATTLER_COUNT, at least 1 and at
				// most its own Count, e.g. a group of 2 whose share rounds to 5 sends 2, and one
				// whose share rounds to 0 still sends 1.
				float percent = 1.0f * total / count;
				int max = Mathf.RoundToInt(percent * Const.MAX_BATTLER_COUNT);
				
				//割合的に１以下になってしまう場合も
				//クリアのためには1体は必要とするか。
				max = max == 0? 1:max;
				battlerMaxDic[dto.Id] = System.Math.Min(dto.Count, max);
			}
			Debug.Log("battlerMaxDic [" + dto.Id + "] = " + battlerMaxDic[dto.Id] + "; //"+ dto.Count);
		}
		// Total units that will be sent out; failure is only declared after charaIndex reaches
		// this, so a gap between spawns cannot end the battle.
		charaMaxIndex = battlerMaxDic.Sum (e => e.Value);
		
		//いろいろ場所を選ぶ場合はここを変える
		if (this.gameManager.Intent != null && this.gameManager.Intent.ContainsKey (EXTRA_ENEMY_ID)) {
			int enemyId  = (int)this.gameManager.Intent[EXTRA_ENEMY_ID]; 
			this.enemyDto = EnemyManager.Instance.getEnemyDto (enemyId);
		} else {
			this.enemyDto = EnemyManager.Instance.getEnemyDto (Const.LAST_BOSS_ID);
		} 
		
		this.battlers  = new List<BattlerController>();
		this.deathBattlers = new List<DeathBattler>();
		// All 200 death effects are created inactive up front, so deaths during the fight only
		// reuse them.
		for (int i = 0, len = 200; i < len; i++) {

			DeathBattler deathBattler = (DeathBattler)Instantiate(deathBattlerPrefab,Vector2.zero,transform.rotation);
			deathBattler.Active = false;
			this.deathBattlers.Add(deathBattler);
		}
			


		this.status = Status.Normal;
		this.clearFlag = false;
	}

	public override void Start() {
		base.Start();//スーパークラスの実行処理削除できない

		Vector3 pos = gameObject.transform.position;
		Vector3  position = new Vector3(pos.x+2, 0, 0);
		// The monster appears 2 units right of this object; enemyId is assigned before the
		// monster's Start, which is where it reads the Id.
		monster = (MonsterController)Instantiate(monsterPrefab, position, Quaternion.Euler(0,0,0));
		this.monster.monsterDiedHandler += this.OnMonsterDied;
		monster.enemyId = enemyDto.Id;

		// Fading the curtain also returns the scene manager to Normal, which OnClosedResultDialog
		// needs before it can change scenes.
		SingletonMonoBehaviour<SceneManager>.Instance.DismissCarten();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("bgm_battle");
		this.charaIndex = 0;
		StartCoroutine (SallyBattler ());
		if (GameManager.IsEnabledAds) {
			SingletonMonoBehaviour<AdstirManager>.Instance.show ();
		}
	}

	private void Update() {
	}

	//モンスター死亡用ハンドラ
	private void OnMonsterDied(MonsterController monster){
		Debug.Log("monsterDied");
		if (this.status == Status.Normal) {
			this.status = Status.Clear;
			GameObject clear = GameObject.Find("ClearMessage");
			// Turning off kinematic hands the message to physics so it moves onto the screen.
			clear.GetComponent<Rigidbody2D>().isKinematic = false;
			this.showResultDialog();
		}
	}
	//キャラ死亡ハンドラ
	private void OnBattlerDied(BattlerController battler, long deathCount = 1, bool deathAnimationEnabled = false){
		// Units lost default to 1 per call; the group total and the board are updated before the
		// battler is removed.
		BattlerDto dto = battler.BattlerDto;
		this.battlerStatusBoard.DiedBattler (dto, deathCount);
		//そのキャラー死んだ数を加算する
		this.battlerExpDic [dto.Id] += deathCount;
		Debug.Log ("DEATH battler.count = " + battler.count);
		// A battler leaves the list once its own unit count is zero or below; the loss check that
		// follows runs only then.
		if (battler.count <= 0) {
			this.battlers.Remove (battler);
			//battlerがいない
			if(this.battlers.Count == 0 && charaIndex >= charaMaxIndex && this.status == Status.Normal ){
				//bodier type kinematic
				this.status = Status.Failed;
				GameObject failed = GameObject.Find("FailedMessage");
				failed.GetComponent<Rigidbody2D>().isKinematic = false;
				this.showResultDialog();
			}
		}
		// A death effect plays only when asked for and when the pool still has one; otherwise the
		// death is silent.
		if (deathBattlers.Count > 0 && deathAnimationEnabled) {
			DeathBattler deathBattler = deathBattlers[0];
			deathBattlers.RemoveAt(0);
			deathBattler.Show (battler.BattlerDto, battler.transform.position, (v) =>deathBattlers.Add(v));
		}

	}
	
	/// <summary>
	/// Builds the result dialog for the current Clear or Failed status, then applies money, repute,
	/// clear progress and battler losses to the save and saves once.
	/// </summary>
	private void showResultDialog(){
		var saveManager = SaveManager.Instance;
		var dialog = Instantiate(ResultDialogPrefab);
		List<BattlerDto> battlers = new List<BattlerDto>();
		long sumRepute = 0;
		long sumMoney = 0;
		
		//SE
		SingletonMonoBehaviour<AudioManager>.Instance.StopBGM ();	
		//クリアの場合
		if (this.status == Status.Clear) {
			StartCoroutine(Util.DelayAction(2.5f, ()=>{
				SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("bgm_clear");
			}));
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_battle_clear");
			// Money and repute come only from a clear; failure and escape leave both at 0.
			sumMoney = this.enemyDto.Money;
			sumRepute = this.enemyDto.Repute;
			// Hp is restored only on a clear; after a failure or escape the enemy record keeps
			// whatever Hp it had.
			this.enemyDto.Hp = this.enemyDto.MaxHp;
			RectTransform star = Instantiate(StarFlowerPrefab);
			star.SetParent(DialogUIParent,false);
		} else {
			//gameover
			StartCoroutine(Util.DelayAction(1.0f, ()=>{
				SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("bgm_gameover");
			}));
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_gameover");
		}
		dialog.transform.SetParent (this.DialogUIParent, false);
		dialog.SetParams (sumRepute, sumMoney, OnClosedResultDialog);
		//Saveへ報酬を反映させる
		saveManager.Money += sumMoney;
		saveManager.Repute += sumRepute;
		if (this.status == Status.Clear) {
		// clearFlag is set only when the enemy Id is above the saved ClearEnemyId, which then
		// moves up to it.
		if (saveManager.ClearEnemyId < this.enemyDto.Id) {
			this.clearFlag = true;
			saveManager.ClearEnemyId = this.enemyDto.Id;
		}
	}
		// Each death counts as experience and a lost unit, e.g. a group with Count 10 and 3 deaths
		// gains 3 Exp, keeps 7 and lowers Population by 3.
		foreach(BattlerDto dto in this.battlerDtos){
			dto.Exp += (int)this.battlerExpDic[dto.Id];
			dto.Count -= (int)this.battlerExpDic[dto.Id];
			saveManager.Population -= this.battlerExpDic[dto.Id];
		}
		
		saveManager.Save ();
		
	}
	
	public void OnClosedResultDialog () {
		// The Loading check stops a second close from starting another transition, and
		// isEnableChangeLevel is false while a curtain fade is still running.
		if (this.status != Status.Loading && SingletonMonoBehaviour<SceneManager>.Instance.isEnableChangeLevel()) {
			this.status = Status.Loading;
			var saveManager = SaveManager.Instance;
			// A first clear of the last boss shows the all-clear dialog and goes to the result
			// scene from its callback.
			if (this.clearFlag && this.enemyDto.Id == Const.LAST_BOSS_ID) {
				SingletonMonoBehaviour<DialogManager>.Instance.ShowAllClearDialog(v=>{
					var intent = gameManager.Intent;
					intent ["EXTRA_EXP_DICTIONARY"] = battlerExpDic;
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
					SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("BattleResult");}
				);
				return;
			} else if (this.clearFlag && this.enemyDto.Id > 4 && PlayerPrefs.GetInt("FIRST_REVIEW",1) == 1 ) {
				if (GameManager.IsEnabledAds) {
					//初クリア後5回目以降バトル会に５ジェムプレゼント
					SingletonMonoBehaviour<DialogManager>.Instance.ShowYesNoDialog (languageManager.GetTextValue("Dialog.Title.ConfirmReview"), languageManager.GetTextValue("Dialog.ConfirmReview"), null, null,
						v => {
							PlayerPrefs.SetInt ("FIRST_REVIEW", 0);
							saveManager.Gem += 5;
							saveManager.Save ();
							Util.ShowAppStore ();
							SingletonMonoBehaviour<DialogManager>.Instance.ShowTextDialog (languageManager.GetTextValue("Dialog.Title.RewardReview"), languageManager.GetTextValue("Dialog.RewardReview"), null,c2=>GoToResult());
						} 
						, v => GoToResult()
					);
					return;
				}
			}
			// Every other case, including a review prompt skipped because ads are off, goes
			// straight to the result scene.
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
			GoToResult();
		}
	}

	private void GoToResult() {
		var intent = gameManager.Intent;
		// The death counts reach the next scene only through this intent entry.
		intent ["EXTRA_EXP_DICTIONARY"] = battlerExpDic;
		SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("BattleResult");
	}
	
	/// <summary>
	/// Escaping counts as a failure: every living battler is sent home, the failure message falls
	/// in and the result dialog saves the deaths so far with no reward.
	/// </summary>
	public void OnClickedEscapeButton(){
		if (this.status != Status.Normal)
			return;
		Debug.Log ("battlersCount = "+ battlers.Count);
		this.status = Status.Failed;
		foreach(BattlerController battler in this.battlers){
			battler.GoToHome();
		}
		GameObject failed = GameObject.Find("FailedMessage");
		failed.GetComponent<Rigidbody2D>().isKinematic = false;
		this.showResultDialog ();
	}
	/**
	 * クエスト先送り開始
	 */
	private IEnumerator SallyBattler() {
		//一旦待機してから発射
		yield return new WaitForSeconds(0.2f);//0.2
		
		
		// Spawn positions are relative to this object, read once before the loop.
		Vector3 pos = gameObject.transform.position;
		foreach(BattlerDto dto in battlerDtos){
			//このキャラの出撃数
			long max = this.battlerMaxDic[dto.Id];
			//出撃数が０の場合
			if(max == 0){
				// Groups capped at 0 send nobody and add nothing to charaIndex.
				continue;
			}
			
			//1キャラあたりに振り分ける人数
			long quotient = dto.Count / max ;
			long rest = dto.Count % max;
			for(long i = 0; i< max;i++){
				//終了命令が発令された場合はループを終了する
				if (this.status != Status.Normal) {
					break;
				}
				// Each battler appears 5 to 7 units left of this object at a random height from
				// 0.5 to 3.5.
				Vector3  position = new Vector3(pos.x-UnityEngine.Random.Range(5f, 7f), UnityEngine.Random.Range(0.5f, 3.5f), 0);
				BattlerController battler = (BattlerController)Instantiate(battlerPrefab, position, gameObject.transform.rotation);
				battler.BattlerDto = dto;
				battler.count = quotient;
				if(rest > 0){
					battler.count++;
					rest--;
				}
				// Counts battlers already sent; OnBattlerDied compares it with charaMaxIndex.
				charaIndex++;
				//クエスト敵を倒したら消えるイベントハンドラ
				battler.battlerDiedHandler += this.OnBattlerDied;
				this.battlers.Add(battler);
				// One battler per frame, so the status check can end spawning between units.
				yield return new WaitForEndOfFrame();
			}
			// Breaks the group loop too, since the inner break only leaves the current group.
			if (this.status != Status.Normal) {
				break;
			}
		}
	}
	
	/// <summary>
	/// Leaving the battle frees unused assets and forces a garbage collection.
	/// </summary>
	public void OnDestroy(){
		Debug.Log ("OnDestroy");
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Debug.Log ("OnDestroy GC compleate");
	}
}
