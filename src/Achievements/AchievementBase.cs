/*
 * Tracks one player's progress on an achievement template. The levels are cumulative thresholds on
 * a single counter, which GiveReward never resets. For example, with levels at 5 and 10, a counter
 * of 7 lets the first reward be taken, and the second waits until the counter reaches 10.
 * needToSave marks a change until the caller calls Saved, and GetSimpledVersion gives the record
 * to store.
 */
using I2.Loc;
using UnityEngine;

namespace Achievements
{
    /// <summary>
    /// The player's progress on a template: a counter that rises across its levels, and the number
    /// of levels whose reward was taken.
    /// </summary>
    public class AchievementBase
    {
        public AchievementTemplate template;
        private int counter;
        private int completeTimes;
        private bool needToSave;

        public AchievementBase(AchievementTemplate template)
        {
            this.template = template;
        }

        /// <summary>
        /// Restores state from a saved record. needToSave stays false, since this state already
        /// came from storage.
        /// </summary>
        public AchievementBase(SimpledAchievementBase saved, AchievementTemplate template)
        {
            this.template = template;
            counter = saved.counter;
            completeTimes = saved.completeTimes;
        }

        public int GetCounter()
        {
            return counter;
        }

        public int GetCompleteTimes()
        {
            return completeTimes;
        }

        /// <summary>The level being worked on; the last one once all are completed.</summary>
        public AchievementTemplate.ProgressionConfig GetCurrentLevel()
        {
            // The index is clamped to the last level: with three levels and completeTimes 3 it
            // returns index 2. The template needs at least one level, because an empty list gives
            // index -1.
            return template.progressionConfigs[Mathf.Min(completeTimes, template.progressionConfigs.Count - 1)];
        }

        public void RiseCounter(int value)
        {
            // Once every level has been taken, the counter stops rising.
            if (IsCompleted()) return;
            counter += value;
            needToSave = true;
        }

        public void ResetCounter()
        {
            counter = 0;
            needToSave = true;
        }

        public bool IsCompleted()
        {
            return completeTimes >= template.progressionConfigs.Count;
        }

        public bool CanTakeReward()
        {
            return !IsCompleted() && counter >= GetCurrentLevel().progressValueToUnlock;
        }

        public bool IsUnlocked()
        {
            return completeTimes > 0 || CanTakeReward();
        }

        /// <summary>Pays the current level's reward and moves on to the next level.</summary>
        public void GiveReward()
        {
            // Each call takes one level. completeTimes rises before the manager is told, and a
            // null reward pays no currency but still counts as taken.
            if (!CanTakeReward()) return;
            CurrencyCost reward = GetCurrentLevel().reward;
            completeTimes++;
            needToSave = true;
            if (reward != null)
                SingletonObject<CurrencyManager>.Instance.AddCurrency(reward);
            AchievementsManager.Instance.AddRewardToPlayer(this);
        }

        public bool IsNeedToSave()
        {
            return needToSave;
        }

        public void Saved()
        {
            needToSave = false;
        }

        public SimpledAchievementBase GetSimpledVersion()
        {
            return new SimpledAchievementBase { id = template.id, counter = counter, completeTimes = completeTimes };
        }

        public string GetNameText()
        {
            return ScriptLocalization.Get(template.localizeNameKey);
        }

        public string GetStatus()
        {
            return template.name + " " + counter + "/" + (int)GetCurrentLevel().progressValueToUnlock + " completed " + completeTimes;
        }
    }
}
