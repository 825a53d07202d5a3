/*
 * Runs the chest-opening sequence and builds the drop-chance info panel. OpenChest rolls the
 * chest's loot table once and grants every result at once. It then schedules a sound and a display
 * call on ChestOpenWindowViewer for each result, at growing delays, passing the totals of special
 * and simple results. ShowDropInfo clears the panel and lists each possible drop with its share of
 * the summed chances. Rows are placed by the nested FloatTable, which hands out positions in call
 * order and then reports the height used to size the scrolling content.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopChestViewer : MonoBehaviour
{

	/// <summary>
	/// Set in Awake so other code can reach the viewer; a later instance overwrites it.
	/// </summary>
	public static ShopChestViewer Instance;
	public AudioClip itemRecived;
	public AudioClip AddLootSound;
	public AudioClip AddBigLootSound;

	[Header("InfoPanel")]
    public GameObject InfoPanel;
    public GameObject InfoSpawnPanel;
    public GameObject InfoRowPref;
	public GameObject ItemInfoRowPref;
	public Sprite NotIcon;
	public Text DropInfoText;
	public ScrollRect scrollRect;

	/// <summary>
	/// Seconds before the first loot result appears; each later result follows the previous one by
	/// 0.5 (simple) or 0.8 (special).
	/// </summary>
	public float BasicTimeDelay;

    private void Awake()
    {
        Instance = this;
    }

    public void OpenChest(Chest chest)
    {
        var lootTable = chest.LootTable;
        ChestOpenWindowViewer.Instance.OpenChestWindow(chest);

        float timeDelay = BasicTimeDelay;
        var drop = lootTable.Drop();

        // Both totals are counted before anything is scheduled, so every delayed display call gets
        // the totals for the whole drop, not a running count.
        int SimpleContentCount = 0;
        int SpecialContentCount = 0;

        foreach (var result in drop.content)
        {
            var content = result.GetContent();
            if (content.ShowAsSpecial())
            {
                SpecialContentCount++;
            }
            else
            {
                SimpleContentCount++;
            }
        }
            
        foreach (var result in drop.content)
        {
            var content = result.GetContent();
            // The reward is granted right away; only its sound and display wait for the delay.
            content.GiveReward((int)(result.amount));

            this.Invoke(()=>{
                if (content.ShowAsSpecial())
                {
                    SingletonObject<SoundManager>.Instance.PlayOneSound(AddBigLootSound);
                    ChestOpenWindowViewer.Instance.ShowBigItemLoot(content.GetIcon(), content.GetDescription(), SpecialContentCount);
                }
                else
                {
                    SingletonObject<SoundManager>.Instance.PlayOneSound(AddLootSound);
                    ChestOpenWindowViewer.Instance.ShowLoot(content.GetIcon(), (int)(result.amount), SimpleContentCount);
                }
            }, timeDelay);
            

            // Example with BasicTimeDelay 1 and results simple, special, simple: they are shown at
            // 1.0, 1.5 and 2.3 seconds.
            timeDelay += content.ShowAsSpecial()?0.8f:0.5f;
        }
    }

    public void ShowDropInfo(Chest chest)
    {
        InfoPanel.SetActive(true);
        DropInfoText.text = string.Format(I2.Loc.ScriptLocalization.Get("DropInfoText"), "<color=#9DFFFEFF>"+chest.LootTable.GetGroupCount()+"</color>");

		// Rows from an earlier opening are destroyed before new ones are added.
		foreach (Transform child in InfoSpawnPanel.transform) {
			Destroy(child.gameObject);
		}
		var drop = chest.LootTable.GetDropChanceList(true);
		FloatTable AllPosition = new FloatTable();
		// Percentages are relative to this sum. Chances 2, 6 and 12 give a total of 20 and show as
		// 10%, 30% and 60%.
		float totalChance = 0f;
		foreach (var result in drop.content)
        {
			totalChance +=result.DropChance;
        }
		// Ships come first, then items, then everything else; the LINQ ordering is stable, so each
		// group keeps its list order.
		foreach (var result in drop.content.OrderByDescending(x => x.content != null && x.content is WeightedLootShip).ThenByDescending(x => x.content != null && x.content is WeightedLootItem))
		{
			GameObject newRow = null;

			Sprite tempIcon = NotIcon;

			if (result.content != null) {
				tempIcon = result.content.GetIcon ();

				// Special content gets the larger row prefab and a full-width slot in the table.
				newRow = Instantiate( (result.content.ShowAsSpecial ())? ItemInfoRowPref:InfoRowPref, InfoSpawnPanel.transform);
				newRow.transform.localPosition = AllPosition.GetTablePosition (result.content.ShowAsSpecial());

				newRow.FindInChildren ("Icon").GetComponentInChildren<Image> ().sprite = tempIcon;

				float Percent = (1f / totalChance) * result.DropChance * 100;
				// Below 3% two decimals are kept, otherwise one: 1.234 shows as "1.23%" and 12.345
				// as "12.3%".
				if (Percent < 3f) {
					newRow.GetComponentInChildren<Text> ().text = Math.Round (Percent, 2) + "%";
				} else {
					newRow.GetComponentInChildren<Text> ().text = Math.Round (Percent,1) + "%";
				}
					

				newRow.FindInChildren ("NameText").GetComponent<Text> ().text = result.content.GetName ();

				var tooltip = newRow.GetComponent<TooltipStarter> ();
				if (tooltip) {
					result.content.InitTooltipForInfo (tooltip);
				}
			} else if (result.currencyCost != null) {
				tempIcon = SingletonObject<CurrencyManager>.Instance.GetCurrency (result.currencyCost.type).icon;

				newRow = Instantiate( InfoRowPref, InfoSpawnPanel.transform);

				newRow.transform.localPosition = AllPosition.GetTablePosition (false);

				newRow.FindInChildren ("Icon").GetComponentInChildren<Image> ().sprite = tempIcon;
				float Percent = (1f / totalChance) * result.DropChance * 100;
				if (Percent < 3f) {
					newRow.GetComponentInChildren<Text> ().text = Math.Round (Percent, 2) + "%";
				} else {
					newRow.GetComponentInChildren<Text> ().text = Math.Round (Percent,1) + "%";
				}
			} else {
				Debug.LogWarning ("<color=red>Drop not set!</color>");
			}
		}
		var rt = InfoSpawnPanel.GetComponent<RectTransform> ();
		// Called once after the last row, so a half-filled final row is counted in the height.
		rt.sizeDelta = new Vector2 (rt.sizeDelta.x, AllPosition.GetTableHeight ());
		scrollRect.normalizedPosition = new Vector2 (0, 1);
    }

    public void CloseDropInfo(){
		InfoPanel.SetActive (false);
    }

	/// <summary>
	/// Stacks rows downward from (10,-10). Small cells pair up side by side, 240 apart, in 120-high
	/// rows. Big cells take a whole 152-high row.
	/// </summary>
	public class FloatTable{
		public const int SMALL_HEIGHT = 120;
		public const int BIG_HEIGHT = 152;
		public const int SMALL_WIGHT = 240;
		public const int BIG_WIGHT = 460;

		private Vector3 StartPosition = new Vector3(10,-10,0);

		private Vector3 SmallIconPosition;
		private Vector3 NewRowPosition;
		/// <summary>
		/// 0 means the current row is empty; 240 means its left small cell is taken.
		/// </summary>
		private float DopWidth;

		public FloatTable(){
			SmallIconPosition = NewRowPosition = StartPosition;
		}

		/// <summary>
		/// Trace for small, small, big: (10,-10), then (250,-10), then (10,-130), leaving
		/// NewRowPosition at y -282. For small then big, the big cell also lands at (10,-130),
		/// leaving the right half of the first row empty.
		/// </summary>
		public Vector3 GetTablePosition(bool isBig){
			Vector3 position = StartPosition;
			if (!isBig) {
				if (DopWidth == 0) {
					position = NewRowPosition;
					DopWidth += SMALL_WIGHT;
				} else {
					position = NewRowPosition + new Vector3 (DopWidth, 0, 0);
					DopWidth = 0;
					NewRowPosition -= new Vector3 (0, SMALL_HEIGHT, 0);
				}
			} else {
				if (DopWidth > 0) {
					DopWidth = 0;
					NewRowPosition -= new Vector3 (0, SMALL_HEIGHT, 0);
				}
				position = NewRowPosition;
				NewRowPosition -= new Vector3 (0, BIG_HEIGHT, 0);
			}
			return position;
		}

		/// <summary>
		/// After small, small, big this returns 282. After a single small it closes that row first
		/// and returns 130. DopWidth is not reset here.
		/// </summary>
		public float GetTableHeight(){
			if (DopWidth != 0) {
				NewRowPosition -= new Vector3 (0, SMALL_HEIGHT, 0);
			}	
			return -NewRowPosition.y;
		}
	}
}
