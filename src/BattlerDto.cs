using UnityEngine;
using SimpleJSON;

/// <summary>
/// A hero's save record. Name, No, Repute, Gem and Money come from its PersonDto; Exp is the
/// total experience, and Lv and NextExp follow from it through ExperienceManager.
/// </summary>
public class BattlerDto {

	private PersonDto person;
	private long exp;

	/// <summary>
	/// lv is the level Save wrote beside exp; Lv and NextExp are worked out again from the total exp.
	/// </summary>
	public BattlerDto(int id, int lv, long exp, long count, bool locked) {
		this.person = PersonManager.Instance.getPersonDto(id);
		this.Exp = exp;
		this.Count = count;
		this.Locked = locked;
	}

	public int Id {
		get { return person.Id; }
	}

	public int No {
		get { return person.No; }
	}

	public string Name {
		get { return person.Name; }
	}

	/// <summary>
	/// Base attack times level, before the attack bonus and technology.
	/// </summary>
	public long Attack {
		get { return person.Attack * Lv; }
	}

	// 解放に必要な名声
	public long Repute {
		get { return person.Repute; }
	}

	// 解放に必要なジェム
	public long Gem {
		get { return person.Gem; }
	}

	// 1人あたりの雇用費
	public long Money {
		get { return person.Money; }
	}

	public int Lv { get; private set; }

	// 次のLvまでの経験値
	public int NextExp { get; private set; }

	// 人数
	public long Count { get; set; }

	public bool Locked { get; set; }

	public long Exp {
		get {
			return exp;
		}
		set {
			exp = value;
			ExperienceManager.LevelInfo info = ExperienceManager.Instance.GetLevelInfo(1, (int)System.Math.Min(exp, int.MaxValue));
			Lv = info.lv;
			NextExp = info.nextExp;
		}
	}

	/// <summary>
	/// Recruits one click adds: the chosen step, at most the idle people and what the money pays.
	/// </summary>
	public long Amount {
		get {
			SaveManager saveManager = SaveManager.Instance;
			long result = System.Math.Min(Const.AMOUNTS[saveManager.AmountIndex], saveManager.Neet);
			return System.Math.Min(result, saveManager.Money / Money);
		}
	}

	/// <summary>
	/// Back to a locked hero at Lv 1 with no experience and nobody recruited.
	/// </summary>
	public void init() {
		Exp = 0;
		Count = 0;
		Locked = true;
	}

	public BattlerDto CreateClone() {
		return (BattlerDto)MemberwiseClone();
	}

	public void decrementExp(long n) {
		Exp -= n;
	}

	/// <summary>
	/// Reads one entry of the "battlers" array that SaveManager.Save writes; locked 0 means locked.
	/// </summary>
	public static BattlerDto JsonNodeToDto(JSONNode node) {
		return new BattlerDto(
			node[SaveManager.KEY_ID].AsInt,
			node[SaveManager.KEY_LV].AsInt,
			node[SaveManager.KEY_EXP].AsLong,
			node[SaveManager.KEY_COUNT].AsLong,
			node[SaveManager.KEY_LOCKED].AsInt == 0);
	}
}
