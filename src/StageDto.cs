using UnityEngine;

/// <summary>
/// One stage of CSV/stage.csv: id,name.
/// </summary>
public class StageDto {
	public int Id { get; set; }
	public string Name { get; set; }

	public static StageDto csvLineToDto(int i, string[] values) {
		StageDto dto = new StageDto();
		dto.Id = int.Parse(values[0]);
		dto.Name = values[1];
		return dto;
	}
}
