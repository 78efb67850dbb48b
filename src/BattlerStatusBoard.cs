/*
 * Builds a status row for each unlocked battler during Awake and indexes the rows by battler Id,
 * so DiedBattler can subtract losses from the matching row's displayed count.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlerStatusBoard : MonoBehaviour {

    private List<BattlerDto> battlerDtos;
    private List<BattlerStatusNode> battlerStatusNodes;
    public BattlerStatusNode battlerStatusNodePrefab;
    public RectTransform Content;

    private Dictionary<int, BattlerStatusNode> battlerStatusNodeDic;

    private void Awake()
    {
        battlerDtos = new List<BattlerDto>(SaveManager.Instance.GetBattlers());

        battlerStatusNodes = new List<BattlerStatusNode>();

        foreach (BattlerDto dto in battlerDtos)
        {
            if (!dto.Locked)
            {
                BattlerStatusNode battlerStatusNode = Instantiate<BattlerStatusNode>(battlerStatusNodePrefab);
                battlerStatusNode.SetParams(dto);
                battlerStatusNode.transform.SetParent(Content, false);

                battlerStatusNodes.Add(battlerStatusNode);
            }
        }

        battlerStatusNodeDic = new Dictionary<int, BattlerStatusNode>();
        foreach (BattlerStatusNode battlerStatusNode in battlerStatusNodes)
        {
            // Add throws if two rows share a battler Id.
            battlerStatusNodeDic.Add(battlerStatusNode.BattlerID, battlerStatusNode);
        }

    }
    public void DiedBattler(BattlerDto dto, long deathCount)
    {
        // The indexer throws KeyNotFoundException for a battler with no row, such as a locked one.
        battlerStatusNodeDic[dto.Id].Count -= deathCount;
    }
}
