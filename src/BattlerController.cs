using UnityEngine;

/// <summary>
/// One marching group of a hero: walks to the monster and hits it with the whole group's attack
/// at a fixed interval while the monster can still be hit. A counterattack (battle returns 1)
/// kills the group.
/// </summary>
public class BattlerController : MonoBehaviour {

	// 歩く速さ (units/s)
	private const float SPEED = 4f;
	// 攻撃が届く距離
	private const float REACH = 1.5f;
	// 攻撃の間隔 (s)
	private const float ATTACK_INTERVAL = 0.5f;
	// 帰るときに歩く距離
	private const float HOME_DISTANCE = 10f;

	public SpriteRenderer spriteRenderer;
	public BattlerDto BattlerDto;
	public long count;

	public delegate void BattlerDiedHandler(BattlerController battler, long deathCount, bool deathAnimationEnabled);
	public event BattlerDiedHandler battlerDiedHandler;

	private MonsterController monster;
	private float nextAttackTime;
	private bool goingHome;
	private Vector3 homePosition;

	private void Start() {
		spriteRenderer.sprite = SpriteManager.Instance.GetPerson(BattlerDto.Id);
		monster = FindObjectOfType<MonsterController>();
	}

	private void Update() {
		if (goingHome) {
			transform.position = Vector3.MoveTowards(transform.position, homePosition, SPEED * Time.deltaTime);
			if (Vector3.Distance(transform.position, homePosition) < 0.01f) {
				Destroy(gameObject);
			}
			return;
		}
		if (monster == null || !monster.collider2d.enabled) {
			return;
		}
		Vector3 target = monster.transform.position;
		if (Vector3.Distance(transform.position, target) > REACH) {
			transform.position = Vector3.MoveTowards(transform.position, target, SPEED * Time.deltaTime);
			return;
		}
		if (Time.time < nextAttackTime) {
			return;
		}
		nextAttackTime = Time.time + ATTACK_INTERVAL;

		// Same attack as the barracks show: bonus and technology are percentages on top.
		SaveManager saveManager = SaveManager.Instance;
		long attack = BattlerDto.Attack * (saveManager.AttackBonus + saveManager.AttackTechnology + 100) / 100;
		// A monster that this hit has killed makes no counterattack: its losses are already paid.
		if (monster.battle(attack, count) == 1 && monster.collider2d.enabled) {
			// The count is cleared before the handler, which removes a group whose count is 0.
			long deathCount = count;
			count = 0;
			if (battlerDiedHandler != null) {
				battlerDiedHandler(this, deathCount, true);
			}
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Walks off to the left and is removed; nobody dies.
	/// </summary>
	public void GoToHome() {
		goingHome = true;
		homePosition = transform.position - new Vector3(HOME_DISTANCE, 0, 0);
	}
}
