/*
 * Lazily built cache of character portraits, monster sprites and character animation clips, all
 * loaded from Resources on the first access to Instance. Monster sprites are indexed directly by
 * enemy Id, portraits by a position computed from the character Id, and each character gets eight
 * clips.
 */
using UnityEngine;

public class SpriteManager {
	private static SpriteManager mInstance;
	
	private AnimationClip[][] charactorAnimationClips;
	private Sprite[] monsters;
	private Sprite[] persons;
	
	private SpriteManager(){
		Debug.Log ("Create SpriteManager instance.");
	}

	/**
	 * 見た目上のsprite/animationで使われているディレクションにインデックスを合わせるために
	 */
	private static int[] j2directionIndex = new int[] { 3, 0, 1, 2};
	 
	
	public static SpriteManager Instance {
		get { 
			if (mInstance == null) {
				mInstance = new SpriteManager ();
				mInstance.Init();
			}
			return mInstance; 
		} 
	}
	
	private void Init (){
		//ResourcesからSpriteオブジェクトを配列で取得
		this.persons = Resources.LoadAll<Sprite>("Sprites/Chara001");
		this.monsters = Resources.LoadAll<Sprite>("Sprites/monster001");
		//各キャラクタアニメーションのロード
		charactorAnimationClips = new AnimationClip[80][];

		for (int charaId = 0; charaId  < 80; charaId ++){
			charactorAnimationClips[charaId] = new AnimationClip[8];
			for(int i = 0; i < 4; i++){
				//一時変数にロードしたアニメーションをdump
				string idleAnimationPath = string.Format("Animations/chara{0:000}_idle_{1}", charaId, j2directionIndex[i]);
				string walkAnimationPath = string.Format("Animations/chara{0:000}_walk_{1}", charaId, j2directionIndex[i]);
				// アニメーション読み込み
				var idleAnim = Resources.Load<AnimationClip>(idleAnimationPath);
				var walkAnim = Resources.Load<AnimationClip>(walkAnimationPath);
				// charactorAnimationClips配列に読み込んだアニメーションを格納
				this.charactorAnimationClips[charaId][i] = idleAnim;
				this.charactorAnimationClips[charaId][i + 4] = walkAnim;
			}
		}
	}
	
	/**
	 * @paramCharaId
	 */
	public AnimationClip[] GetCharactorAnimationClips(int charaId){
		return this.charactorAnimationClips [charaId];
	}
	
	public Sprite GetMonster(int enemyId){
		return this.monsters [enemyId];
	}
	/**
	 * Charaごとにパレットを変更している
	 * チップが並んでいる順にインテックスは作成される。 つまりcharaId = 10は120から
	 * このため取得するspriteアドレスは1 + charaId / 10 * 120 + charaId % 10 * 3となる
	 */
	public Sprite GetPerson(int charaId){
		// Worked example: charaId 12 gives 1 + 1 * 120 + 2 * 3 = 127.
		return this.persons [1 + charaId/10 * 120 + charaId%10 * 3];
	}
}
