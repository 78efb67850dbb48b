/*
 * Shows one battler's sprite and count from its own CreateClone result, and the Count setter
 * rewrites the text so callers only assign the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlerStatusNode : MonoBehaviour {

    public Image BattlerImage;
    public Text BattlerValueText;

    private BattlerDto battlerDto;

    public void SetParams(BattlerDto dto)
    {
        battlerDto = dto.CreateClone();

        BattlerValueText.text = string.Format("{0}", Util.toString(battlerDto.Count));
        BattlerImage.sprite = SpriteManager.Instance.GetPerson(battlerDto.Id);
    }
    /// <summary>
    /// Setting Count refreshes the label immediately, so BattlerStatusBoard only subtracts.
    /// </summary>
    public long Count{
        get
        {
            return battlerDto.Count;
        }
        set
        {
            battlerDto.Count = value;
            BattlerValueText.text = string.Format("{0}",Util.toString(battlerDto.Count));
        }
    }
    public int BattlerID
    {
        get
        {
            return battlerDto.Id;
        }
    }
}
