using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Lists the characteristics an item improves: the ship's current value and the item's bonus.</summary>
public class CharacteristicViewer : MonoBehaviour
{
    public Transform content;
    /// <summary>Row template with the children "Name", "Value" and "Bonus" (Text).</summary>
    public GameObject counterPrefab;

    public void CreateAutoCounters(InventoryInfoItem shipInfo, UpgradeInfo[] values)
    {
        content.DestroyAllChildrens();
        var ship = (ShipInventoryItem)shipInfo.item;
        foreach (var value in values)
        {
            var row = Instantiate(counterPrefab, content);
            row.SetActive(true);
            row.FindInChildren("Name").GetComponent<Text>().text = ScriptLocalization.Get("characteristics/" + value.type);
            row.FindInChildren("Value").GetComponent<Text>().text = ship.GetValueCharacteristics(value.type, shipInfo).ToString("0.##");
            row.FindInChildren("Bonus").GetComponent<Text>().text = "+" + value.valuePerCount.ToString("0.##");
        }
    }
}
