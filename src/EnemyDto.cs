using UnityEngine;
using System.Globalization;

/// <summary>
/// One enemy of CSV/enemy.csv: id,name,maxHp,attackRate,material,repute,money (attackRate the
/// chance of a counterattack, material the fame that unlocks it, repute and money the reward).
/// Hp and Locked change in play and are saved by SaveManager.
/// </summary>
public class EnemyDto {
	public int Id { get; set; }
	public string Name { get; set; }
	public long MaxHp { get; set; }
	public long Hp { get; set; }
	public float AttackRate { get; set; }
	public long Material { get; set; }
	public long Repute { get; set; }
	public long Money { get; set; }
	public bool Locked { get; set; }

	public static EnemyDto csvLineToDto(int i, string[] values) {
		EnemyDto dto = new EnemyDto();
		dto.Id = int.Parse(values[0]);
		dto.Name = values[1];
		dto.MaxHp = long.Parse(values[2]);
		dto.AttackRate = float.Parse(values[3], CultureInfo.InvariantCulture);
		dto.Material = long.Parse(values[4]);
		dto.Repute = long.Parse(values[5]);
		dto.Money = long.Parse(values[6]);
		dto.Hp = dto.MaxHp;
		dto.Locked = true;
		return dto;
	}
}
