/*
 * Lazily loads enemy rows from the CSV/enemy resource into a list and an id-keyed dictionary on
 * first access to Instance, then serves lookups from both.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UniLinq;

public class EnemyManager {
	
	/// <summary>
	/// EnemyManager 唯一のインスタンス
	/// </summary>
	static EnemyManager mInstance = null;
	
	/// <summary>
	/// キャラクター群
	/// </summary>
	private List<EnemyDto> Enemys;

	/// <summary>
	/// キャラクター群
	/// </summary>
	private Dictionary<int, EnemyDto> EnemyDict;
	
	private EnemyManager()
	{
		Debug.Log("Create EnemyManager Instance.");
	}
	
	/// <summary>
	/// EnemyManager クラスのインスタンスを取得します。
	/// </summary>
	/// <returns> EnemyManager クラスのインスタンス</returns>
	public static EnemyManager Instance
	{
		get
		{
			// The first access builds and loads the data; later accesses reuse it without
			// rereading the resource.
			if (mInstance == null) {
				mInstance = new EnemyManager();
				mInstance.Init ();
			}
			
			return mInstance;
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init () {
		Enemys = new List<EnemyDto>();

		var data = Resources.Load("CSV/enemy") as TextAsset;
		var reader = new StringReader(data.text);
		int i = 0;
		while (reader.Peek() > -1) {
			
			// Row numbers start at 1 for the first line, and each line is split on commas with no
			// quote handling.
			i++;
			var line     = reader.ReadLine();
			var lineSplit = line.Split(',');

			Enemys.Add(EnemyDto.csvLineToDto(i, lineSplit));
		}

		// Ids must be unique, since ToDictionary throws on a duplicate key.
		EnemyDict = Enemys.ToDictionary( v => v.Id );
	}

	public EnemyDto getEnemyDto(int enemyId) {
		// Throws KeyNotFoundException for an id not in the table.
		return EnemyDict[enemyId];
	}

	public List<EnemyDto> getEnemys() {
		// Returns the stored list itself, so changes made by callers show up in later calls.
		return Enemys;
	}
}
