/*
 * Loads character rows from a CSV resource once, on first access to Instance. It keeps them both
 * as an ordered list and as a dictionary keyed by Id.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UniLinq;

public class PersonManager {

	private static PersonManager mInstance;

	private List<PersonDto> persons;

	private Dictionary<int, PersonDto> personDict;

	private PersonManager() {
		Debug.Log ("Create PersonManager Instance.");
	}

	public static PersonManager Instance{
		get{
			if(mInstance == null){
				mInstance = new PersonManager();
				mInstance.Init();
			}
			return mInstance;
		}
	}

	private void Init(){
		persons = new List<PersonDto> ();

		TextAsset csvFile = Resources.Load ("CSV/charactor") as TextAsset;
		StringReader reader = new StringReader (csvFile.text);
		int i = 0;
		while (reader.Peek() > -1) {
			// Row numbers passed to csvLineToDto start at 1, and every line counts, including the
			// first.
			i++;
			string line = reader.ReadLine();
			string[] values = line.Split(',');
			persons.Add (PersonDto.csvLineToDto(i,values));
		}
		// ToDictionary throws if two rows produce the same Id.
		personDict = persons.ToDictionary (v => v.Id);
	}

	public PersonDto getPersonDto(int charaId){
		// An Id with no row throws KeyNotFoundException instead of returning null.
		return personDict[charaId];
	}

	public List<PersonDto> getPersons(){
		return persons;
	}
}
