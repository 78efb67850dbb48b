/*
 * Shows the enemy in battle. Start loads the enemy record and sprite for enemyId, which must be
 * set before Start runs. Each call to battle subtracts damage, flashes the sprite, shows a pooled
 * damage number and picks the counterattack index. It raises monsterDiedHandler when Hp reaches
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


public class MonsterController : MonoBehaviour {
	/**
	 * HPバー
	 */
	public Slider HPBar;
	/**
	 * エネミーの画像
	 */
	public SpriteRenderer spriteRenderer;
	/**
	 * エネミーの当たり判定用オブジェクト
	 */
	public BoxCollider2D collider2d;
	/**
	 * エネミーのID
	 */
	public int enemyId;

	public DamageTextController damageTextPrefab;

	public List<DamageTextController> texts;

	/// <summary>
	/// Fifty damage texts are created in Awake; hits beyond the free ones show no number until
	/// texts return.
	/// </summary>
	private const int TEXT_MAX = 50;
	public enum Status{
		Normal,
		DiedAnimation,
		Died,
	}

	public Status status;
	
	//ダメージを受けた時のアニメーション
	private Color[] damageColors
		= {
		new Color(0.5f,0.5f,0.5f),//Normal Color
		new Color(0.9f,0.9f,0.9f,0.5f),//White+Alfa Color
		new Color(0.5f,0.5f,0.5f),//Normal Color
		new Color(0.9f,0.9f,0.9f,0.5f),//White+Alfa Color
	};
	//アニメーション回数
	private int damageAnimIndex;
	//モンスター情報
	private EnemyDto dto;
	
	public delegate void MonsterDiedHandler(MonsterController monster);
	public event MonsterDiedHandler monsterDiedHandler;
	
	private void Awake(){
		this.texts = new List<DamageTextController>();
		Vector2 textPosition = new Vector2(transform.position.x, transform.position.y);
		for(int i = 0; i < TEXT_MAX; i++){
			DamageTextController text = (DamageTextController)Instantiate(damageTextPrefab,textPosition, Quaternion.Euler(0,0,0));
			text.transform.SetParent(transform, false);
			text.Active = false;
			this.texts.Add(text);
		}   

	}
	
	
	private void Start(){
		Debug.Log ("monsterId:" + enemyId);
		this.dto = EnemyManager.Instance.getEnemyDto (enemyId);
		Sprite monsterSprite = SpriteManager.Instance.GetMonster (enemyId);
		this.spriteRenderer.sprite = monsterSprite;
		this.HPBar.value = 1.0f * dto.Hp / dto.MaxHp;
		this.status = Status.Normal;
	}
	
	
	/// <summary>
	/// After a hit damageAnimIndex is 4, so the next four frames show colours 3, 2, 1 and 0, ending
	/// on the normal grey.
	/// </summary>
	private void Update(){
		if (damageAnimIndex > 0) {
			damageAnimIndex--;
			spriteRenderer.color = damageColors[damageAnimIndex];
		}
	}
	
	/**+
	 * モンスター攻撃受けたときの処理
	 */
	public int battle(long attack, long count) {
		//アニメーション
		damageAnimIndex = 4;
		//HPへダメージ
		dto.Hp -= attack * count;
		// Integer Random.Range excludes its upper bound, so one of se_attack001 to se_attack003
		// plays.
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(string.Format("se_attack{0:000}", UnityEngine.Random.Range(1, 4)));
		//モンスターが瞬殺された場合
		if(dto.Hp <= 0){
			//当たり判定をもう起こらないようにしておく
			this.collider2d.enabled = false;
			// The collider goes off at once so no further hits land during the half second before
			// the object is destroyed.
			Destroy(this.gameObject, 0.5f);
			// Hp is clamped to 0 so the bar and later reads never show a negative value.
			dto.Hp = 0;
			//死んだイベントを発火
			monsterDiedHandler(this);
		}
		HPBar.value = 1.0f * dto.Hp / dto.MaxHp;

        if (texts.Count > 0)
        {
            Vector2 numberPos = new Vector2(this.transform.position.x + UnityEngine.Random.Range(0f, 1f), this.transform.position.y + UnityEngine.Random.Range(1f, 2f));
            DamageTextController item = texts[0];
            texts.RemoveAt(0);
            // The text is taken from the pool and added back by its finish callback, so the pool
            // shrinks only while numbers are on screen.
            item.ShowText(attack, numberPos, (v) => texts.Add(v));
		}
		//反撃してくるキャラをランダムに決める
		int index;
		// Returns 0 when the roll is above AttackRate, else 1, e.g. with AttackRate 0.3 about 70
		// percent of hits return 0.
		if(UnityEngine.Random.Range(0f,1f)  > dto.AttackRate){
			index = 0;
		}else{
			index = 1;
		}
		return index;
	}

	//EnemyDtoのgetter
	public EnemyDto getDto(){
		return this.dto;
	}

	//敵断末魔
	private void OnDestroy() {
		Debug.Log("monster.OnDestroy");
        SpriteRenderer[] sprites = this.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer sprite in sprites)
        {
            Debug.Log(sprite.name);
            // Reading materials gives this renderer's own instances, which are destroyed with the
            // monster.
            Material[] mts = sprite.materials;
            foreach (var m in mts)
            {
                DestroyImmediate(m);
            }
        }
	}
}
