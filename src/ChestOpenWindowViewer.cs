/*
 * Shows the chest-opening window and animates loot slots flying from the chest into two rows, one
 * for regular loot and one for big items. OpenChestWindow must run first: it resets both slot
 * counters, sets the chest art and destroys old slots. Each Show call then spawns one slot and
 * advances its row's counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestOpenWindowViewer : MonoBehaviour
{

    public static ChestOpenWindowViewer Instance;
    public GameObject ChestWindow;
    public Transform LootPanel;
    public Transform BigItemLootPanel;
    public GameObject LootPref;
    public GameObject BigItemLootPref;
    public int Num = 1;
    public int BigItemNum = 1;
    public Transform ChestTransform;
    public Image ChestIcon;
    public Image GlowStar;
    const int LOOT_WIDTH = 100;
    const int BIG_LOOT_WIDTH = 214;

    void Awake()
    {
        Instance = this;
    }

    public void OpenChestWindow(Chest chest)
    {
        Num = 1;
        BigItemNum = 1;

        ChestIcon.sprite = chest.ChestIcon;
        GlowStar.color = chest.GlowColor;

        foreach (Transform t in LootPanel.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in BigItemLootPanel.transform)
        {
            Destroy(t.gameObject);
        }

        SingletonObject<MainMenuWindowsBase>.Instance.OpenWindow("ChestOpenWindow");
    }

    public void CloseWindow()
    {
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
    }

    /// <summary>
    /// k centers the row on the panel. With LootCount 3, Num 1, 2 and 3 give k = -1, 0 and 1, so
    /// the slots land 100 units left of, at, and right of the panel center. The row is centered
    /// only if LootCount equals the number of calls for it.
    /// </summary>
    public void ShowLoot(Sprite icon, int amount, int LootCount)
    {
        var lootSlot = Instantiate(LootPref, LootPanel);
        lootSlot.transform.position = ChestTransform.position;
        float k = Num - (LootCount + 1) / 2f;
        var targetPosition = LootPanel.transform.position + Vector3.right * LOOT_WIDTH * k;

        iTween.MoveTo(lootSlot, targetPosition, .5f);

        lootSlot.GetComponent<Image>().sprite = icon;
        lootSlot.GetComponentInChildren<Text>().text = amount.ToString();
        Num++;
    }

    /// <summary>
    /// Big items use the wider 214 spacing and also pulse. They scale up to 1.5 over 0.3 s, then
    /// scale back to 1 from 0.31 s, just after the first tween ends.
    /// </summary>
    public void ShowBigItemLoot(Sprite icon, string ItemName, int LootCount)
    {
        var lootSlot = Instantiate(BigItemLootPref, BigItemLootPanel);
        lootSlot.transform.position = ChestTransform.position;
        float k = BigItemNum - (LootCount + 1) / 2f;
        Debug.Log("BigItemNum = " + BigItemNum);

        var targetPosition = BigItemLootPanel.transform.position + Vector3.right * BIG_LOOT_WIDTH * k;

        iTween.MoveTo(lootSlot, targetPosition, .5f);
        iTween.ScaleTo(lootSlot, new Vector3(1.5f, 1.5f, 1f), .3f);
        this.Invoke(() => iTween.ScaleTo(lootSlot, new Vector3(1f, 1f, 1f), .6f), .31f);

        lootSlot.GetComponent<Image>().sprite = icon;
        lootSlot.GetComponentInChildren<Text>().text = ItemName;

        BigItemNum++;
    }
}
