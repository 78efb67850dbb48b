/*
 * One row in the stage list: it shows an enemy's name and, when clicked, hands that enemy back to
 * its StageSelectController.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageListNode : MonoBehaviour
{
    EnemyDto enemyDto = null;
    public Text StageName;

    StageSelectController stageSelectController;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Call once per node, because each call adds a listener rather than replacing one.
    /// </summary>
    public void SetParams(EnemyDto dto, StageSelectController controller)
    {
        enemyDto = dto;
        StageName.text = dto.Name;
        stageSelectController = controller;
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // The lambda reads the field at click time, so it uses whatever enemyDto then holds.
            stageSelectController.OnStageSelected(enemyDto);
        });
    }
}
