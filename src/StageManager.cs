/*
 * Lazily loaded stage table. Init reads the stage CSV from Resources, turns each line into a
 * StageDto with its 1-based line number, and then indexes the stages by Id for lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


public class StageManager{
	private static StageManager mInstance;
	
	private List<StageDto> stages;
	private Dictionary<int,StageDto> stageDict;
	private StageManager(){
		Debug.Log ("Create StageManager Instance.");
	}
	
	public static StageManager Instance {
		get { 
			if (mInstance == null) {
				mInstance = new StageManager();
				mInstance.Init();
			}
			return mInstance; 
		} 
	}

	private void Init (){
		stages = new List<StageDto>();
		
		TextAsset stagesAsset = Resources.Load ("CSV/stage") as TextAsset;
		StringReader reader = new StringReader (stagesAsset.text);
		int index = 0;
		//一行ずつ読み込み、変数に格納
		while (reader.Peek() > -1) {
			// Incremented before use, so the first line gets index 1.
			index++;
			string line = reader.ReadLine();
			string[] values = line.Split(','); 
			this.stages.Add (StageDto.csvLineToDto(index,values));
		}
		//stage idがあるべきindexに格納されるようにする
		this.stageDict = stages.ToDictionary(v => v.Id);
	}
	
	public StageDto getStageDto(int stageId){
		// An Id not in the table throws KeyNotFoundException.
		return this.stageDict[stageId];
	}
	public List<StageDto> getStages(){
		return this.stages;
	}
}
