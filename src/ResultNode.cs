using UnityEngine;
using UnityEngine.UI;

public class ResultNode : MonoBehaviour {
	public Text LvText;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fills a result row with the character sprite and level for the given battler.
	/// </summary>
	public void SetParams(BattlerDto dto){
		//キャラクター画像
		GetComponent<Image>().sprite = SpriteManager.Instance.GetPerson (dto.Id);
		//Lv
		LvText.text = "Lv" + dto.Lv;
	}
}
