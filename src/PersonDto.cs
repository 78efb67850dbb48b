using UnityEngine;

/// <summary>
/// One hero of CSV/charactor.csv: id,name,attack,repute,gem,money (base attack, unlock cost in
/// fame and in gems, price of one recruit). No is the row number, from 1.
/// </summary>
public class PersonDto {
	public int Id { get; set; }
	public int No { get; set; }
	public string Name { get; set; }
	public long Attack { get; set; }
	public long Repute { get; set; }
	public long Gem { get; set; }
	public long Money { get; set; }

	public static PersonDto csvLineToDto(int i, string[] values) {
		PersonDto dto = new PersonDto();
		dto.No = i;
		dto.Id = int.Parse(values[0]);
		dto.Name = values[1];
		dto.Attack = long.Parse(values[2]);
		dto.Repute = long.Parse(values[3]);
		dto.Gem = long.Parse(values[4]);
		dto.Money = long.Parse(values[5]);
		return dto;
	}
}
