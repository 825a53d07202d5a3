/*
 * Announces achievement progress and unlocks as popups shown one at a time. AchievementsManager
 * reports every counter change through CheckIfNeedToAnnounceProgressOrUnlock. That method decides
 * from the unlock threshold and the template's announce type whether to queue an entry. A
 * TimedUpdate driven from Update takes queued entries, destroys the previous popup, builds a new
 * one from achievementPrefabForUI and delays itself by showSeconds. AchievementInUI also serves as
 * the row type of the manager's sorted list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Achievements
{
    public class AchievementsOverlay : SingletonObject<AchievementsOverlay> {
        [Header("UI settings")]
        public GameObject achievementPrefabForUI;
        public Transform achievementSpawnPointInUI;
        /// <summary>
        /// Only the latest popup is tracked; it is destroyed the next time the timed callback runs.
        /// </summary>
        GameObject lastCreatedAchievementInUI = null;
        public float showSeconds;

        [Header("Analytics")]
        public bool analyticsEnabled;

        [Header("Default achievement icons")]
        public Sprite defaultLockedIcon;
        public Sprite defaultUnlockedIcon;
        public Sprite defaultClaimedIcon;

        [Header("Default achievement sound")]
        public AudioClip defaultAchievementUnlockSound;

        private TimedUpdate achievementsShowLogic;
        /// <summary>
        /// Filled by CheckIfNeedToAnnounceProgressOrUnlock and drained one entry per popup in
        /// arrival order.
        /// </summary>
        private Queue<AchievementInUI> achievementsToShow = new Queue<AchievementInUI>();
        /// <summary>
        /// Init runs here so achievementsShowLogic exists before the first Update call uses it.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            Init();
        }

        void Update()
        {
            achievementsShowLogic.Update();
        }

        /// <summary>
        /// The manager's sorted list sets only achievement and progressionConfig; unlock
        /// announcements also leave previousProgressValue at 0.
        /// </summary>
        public struct AchievementInUI
        {
            public AchievementBase achievement;
            public AchievementTemplate achievementTemplate;
            public AchievementTemplate.ProgressionConfig progressionConfig;
            public int previousProgressValue;
        }

        public void CheckIfNeedToAnnounceProgressOrUnlock(AchievementBase achievement, AchievementTemplate.ProgressionConfig progressionConfig, int previousProgress)
        {
            int currentProgress = achievement.GetCounter();
            // An unlock is announced only when this change crosses the threshold, e.g. threshold
            // 10, previous 9, current 10. A counter already at 10 before the change falls through
            // to the progress rules.
            if(previousProgress < progressionConfig.progressValueToUnlock && currentProgress >= progressionConfig.progressValueToUnlock)
            {
                achievementsToShow.Enqueue(new AchievementInUI()
                {
                    achievement = achievement,
                    progressionConfig = progressionConfig
                });
                // The analytics event carries the template's localize key as its name value.
                if (analyticsEnabled) AnalyticsHelper.AddEvent("ACHIEVEMENT_UNLOCKED", "name", achievement.template.localizeNameKey);
            }
            else
            {
                // Announce types other than the two handled here queue nothing for progress.
                switch (achievement.template.progressAnnounceType)
                {
                    case AchievementProgressAnnounceType.ALWAYS:
                        achievementsToShow.Enqueue(new AchievementInUI()
                        {
                            achievement = achievement,
                            progressionConfig = progressionConfig,
                            previousProgressValue = previousProgress
                        });
                        break;
                    case AchievementProgressAnnounceType.ANNOUNCE_50_PERCENT:
                        // Integer division, so a threshold of 7 gives a midpoint of 3. With
                        // previous 2 and current 3 the midpoint is crossed and one entry is
                        // queued.
                        int achievementHalfProgressValue = progressionConfig.progressValueToUnlock / 2;
                        if (previousProgress < achievementHalfProgressValue && currentProgress >= achievementHalfProgressValue)
                        {
                            achievementsToShow.Enqueue(new AchievementInUI()
                            {
                                achievement = achievement,
                                progressionConfig = progressionConfig,
                                previousProgressValue = previousProgress
                            });
                        }
                        break;
                }
            }
        }

        void Init()
        {
            // The previous popup is destroyed every time this callback runs, even when the queue
            // is empty.
            achievementsShowLogic = new TimedUpdate(0f, delegate (TimedUpdate thisTimedUpdate)
            {
                if (lastCreatedAchievementInUI != null)
                {
                    Destroy(lastCreatedAchievementInUI);
                }

                if (achievementsToShow.Count > 0)
                {
                    AchievementInUI achievementToShow = achievementsToShow.Dequeue();
                    AchievementBase achievement = achievementToShow.achievement;
                    AchievementTemplate.ProgressionConfig progressionConfig = achievementToShow.progressionConfig;

                    lastCreatedAchievementInUI = Instantiate(achievementPrefabForUI, achievementSpawnPointInUI);

                    // The popup's unlocked look follows CanTakeReward rather than IsUnlocked.
                    bool isUnlocked = achievement.CanTakeReward();

                    lastCreatedAchievementInUI.FindInChildren("Icon").ForComponent<Image>(delegate (Image icon)
                    {
                        // Uses the level's own icon when it has one and falls back to the default
                        // locked or unlocked sprite otherwise.
                        icon.sprite = isUnlocked ? progressionConfig.unlockedIcon != null ? progressionConfig.unlockedIcon : defaultUnlockedIcon : progressionConfig.lockedIcon != null ? progressionConfig.lockedIcon : defaultLockedIcon;
                    }, true);
                    lastCreatedAchievementInUI.FindInChildren("UnlockedTitle").SetActive(isUnlocked);
                    lastCreatedAchievementInUI.FindInChildren("ProgressTitle").SetActive(!isUnlocked);
                    lastCreatedAchievementInUI.FindInChildren("Title").ForComponent<Text>(delegate (Text title)
                    {
                        title.text = achievement.GetNameText();
                    }, true);

                    GameObject progressUnderlay = lastCreatedAchievementInUI.FindInChildren("ProgressUnderlay");
                    progressUnderlay.SetActive(!isUnlocked);

                    GameObject progressText = lastCreatedAchievementInUI.FindInChildren("ProgressText");
                    progressText.SetActive(!isUnlocked);

                    if (!isUnlocked)
                    {
                        progressUnderlay.FindInChildren("ProgressOverlay").ForComponent<Image>(delegate (Image overlay)
                        {
                            // Fill is the counter divided by the threshold, e.g. 3 of 12 gives
                            // 0.25. A zero threshold shows a full bar instead of dividing by zero.
                            overlay.fillAmount = progressionConfig.progressValueToUnlock != 0 ? ((float)achievement.GetCounter()) / ((float)progressionConfig.progressValueToUnlock) : 1f;
                        }, true);
                        progressText.ForComponent<Text>(delegate (Text label)
                        {
                            // Shown as counter over threshold, e.g. "3/12".
                            label.text = achievement.GetCounter() + "/" + progressionConfig.progressValueToUnlock;
                        }, true);
                    }

                    if (isUnlocked)
                    {
                        if (progressionConfig.unlockSound != null)
                        {
                            SoundManager.Instance.PlayOneSound(progressionConfig.unlockSound);
                        }
                        else if (defaultAchievementUnlockSound != null)
                        {
                            SoundManager.Instance.PlayOneSound(defaultAchievementUnlockSound);
                        }
                    }

                    // The popup starts fully transparent; this code never raises its alpha.
                    lastCreatedAchievementInUI.GetComponent<CanvasGroup>().alpha = 0f;

                    // Only a shown popup delays the timed update; with an empty queue no delay is
                    // added.
                    thisTimedUpdate.DelayBy(showSeconds);
                }
            });
        }
    }
}
