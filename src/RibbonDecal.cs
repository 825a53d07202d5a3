using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One ribbon on the reward card: the event kind and how many times it happened.</summary>
public class RibbonDecal : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public Text countText;

    public void Create(RewardManager.RewardType rewardType, int count)
    {
        gameObject.SetActive(true);
        icon.sprite = rewardType.icon;
        nameText.text = ScriptLocalization.Get(rewardType.nameTerm);
        // A single event shows no count.
        countText.gameObject.SetActive(count > 1);
        countText.text = "x" + count;
    }
}
