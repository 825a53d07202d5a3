/*
 * Keeps a fixed number of quest slots filled with challenges from AchievementsManager. Start
 * restores each slot's challenge id from PlayerPrefs. Once server time is known, Update empties
 * any slot whose challenge is completed and schedules it to refill refillHours later. It also
 * fills an empty slot whose time has come with a random challenge that is neither active nor
 * completed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Achievements
{
    /// <summary>
    /// Quest slots holding active challenges. A completed challenge frees its slot, which refills
    /// with a random challenge refillHours later. Slots and refill times are kept in PlayerPrefs.
    /// </summary>
    public class QuestManager : SingletonObject<QuestManager>
    {
        private const string SlotKey = "quest.slot";
        private const string SlotTimeKey = "quest.slotTime";

        public int slotsCount = 3;
        public int refillHours = 24;
        public AchievementTemplate[] slots;

        void Start()
        {
            slots = new AchievementTemplate[slotsCount];
            var challenges = AchievementsManager.Instance.GetChallengeList();
            for (int i = 0; i < slotsCount; i++)
            {
                // -1 marks an empty slot. An id that matches no challenge also leaves the slot
                // null.
                int id = PlayerPrefs.GetInt(SlotKey + i, -1);
                slots[i] = challenges.FirstOrDefault(x => x.id == id);
            }
        }

        void Update()
        {
            if (!ServerTiming.Instance.isInitilized) return;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                {
                    var achievement = AchievementsManager.Instance.GetAchievement(slots[i]);
                    if (achievement != null && achievement.IsCompleted())
                        SetSlot(i, null, ServerTiming.Instance.dateTime.AddHours(refillHours));
                }
                else if (GetTimeForSlot(i) <= ServerTiming.Instance.dateTime)
                {
                    var free = AchievementsManager.Instance.GetChallengeList().Where(x => !IsActiveQuest(x) && !AchievementsManager.Instance.GetOrCreateAchievement(x).IsCompleted()).ToList();
                    if (free.Count > 0)
                        SetSlot(i, free.GetRandom(), GetTimeForSlot(i));
                }
            }
        }

        public bool IsActiveQuest(AchievementTemplate template)
        {
            // slots is null before Start has run, and then nothing counts as active.
            return slots != null && Array.IndexOf(slots, template) >= 0;
        }

        /// <summary>When the slot gets its next quest.</summary>
        public DateTime GetTimeForSlot(int slot)
        {
            // Times are stored as Unix-time strings. A slot that was never written reads "0", so
            // long.Parse always gets a number.
            return ServerTiming.FromUnixTime(long.Parse(PlayerPrefs.GetString(SlotTimeKey + slot, "0")));
        }

        void SetSlot(int slot, AchievementTemplate quest, DateTime refillTime)
        {
            slots[slot] = quest;
            PlayerPrefs.SetInt(SlotKey + slot, quest != null ? quest.id : -1);
            PlayerPrefs.SetString(SlotTimeKey + slot, ServerTiming.ToUnixTime(refillTime).ToString());
        }
    }
}
