/*
 * Shows an empty quest slot the localized time left until QuestManager's time for slotId, measured
 * against server time. While ServerTiming is missing or not initialized it shows a connection
 * error instead. The text refreshes roughly once per second.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;

public class QuestEmptyUIItem : MonoBehaviour
{
    public Text text;

    public int slotId { get; set; }
    /// <summary>
    /// Starting at 1 makes the first frame with a positive deltaTime refresh at once.
    /// </summary>
    float timer = 1f;
    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1f)
        {
            timer = 0;
            if (ServerTiming.Instance == null || !ServerTiming.Instance.isInitilized)
            {
                text.text = ScriptLocalization.Get("CONNECTION_ERROR");
            }
            else
            {
                text.text = string.Format(ScriptLocalization.Get("common/TaskAt"), ExtensionMethods.GetStringLeftTime(Achievements.QuestManager.Instance.GetTimeForSlot(slotId).Subtract(ServerTiming.Instance.dateTime)));
            }
        }
    }
}
