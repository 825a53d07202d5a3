/*
 * Fills one ship card on the reward screen. Init sets the icon, name and earned XP, and shows the
 * level-up marker when adding that XP crosses a level in the ship's upgrade data. SpawnRibbons
 * replaces any earlier ribbons with one per reward-event type, labelled with that type's count.
 * InitEmpty swaps the normal panel for the empty placeholder, and baseRibbon is a hidden template
 * that is only ever cloned.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class RewardShipUI : MonoBehaviour
{
	public int slotIndex;

	public Image shipImage;
	public Text shipNameText;
	public Text xpText;
	public RectTransform levelup;
    public RectTransform ribbonPanel;
    public RibbonDecal baseRibbon;
    public GameObject isEmptyPanel;

    public bool isVIP;
	public GameObject VIPPanel;
	public GameObject normalPanel;

    private List<GameObject> spawnedRibbons = new List<GameObject>();

	void Start()
	{
        baseRibbon.gameObject.SwitchActive(false);
    }

    public void SpawnRibbons(RewardManager.RewardEvent[] events)
    {
        // Destroying the previous ribbons keeps repeated calls from stacking them.
        spawnedRibbons.ForEach(x => Destroy(x));
        spawnedRibbons.Clear();
        var eventsByType = events.
            GroupBy(x => x.type);
        foreach (var typeGroup in eventsByType)
        {
            // The clone keeps its world position, so its scale is reset to one right after.
            var newItem = Instantiate(baseRibbon, ribbonPanel.transform, true);
            newItem.transform.localScale = Vector3.one;
            newItem.Create(SingletonDontDestroy<RewardManager>.Instance.GetRewardType(typeGroup.Key), typeGroup.Count());
            spawnedRibbons.Add(newItem.gameObject);
        }
    }

	public void Init(InventoryItem item, int exp)
	{
		shipImage.sprite = item.Icon;
		shipNameText.text = item.DisplayName;
		xpText.text = exp.ToString();

		InventoryInfoItem playerItemInfo = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(item);
		// The cast expects a ship item. The stored exp still excludes this reward: 90 stored plus
		// 20 earned compares 90 with 110.
		ShipInventoryItem shipInventoryItem = (ShipInventoryItem)playerItemInfo.item;
		int oldExp = playerItemInfo.exp;
		int newExp = playerItemInfo.exp + exp;
		levelup.gameObject.SwitchActive(shipInventoryItem.baseUpgrade.IsLevelUp(oldExp, newExp));
	}

    public void InitEmpty()
    {
        normalPanel.SwitchActive(false);
        isEmptyPanel.SwitchActive(true);
    }
}
