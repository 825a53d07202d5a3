/*
 * Keeps one persistent achievement tracker that turns game signals into counter progress and
 * stores that progress in obscured player prefs. Awake sets the singleton, builds the
 * id-to-template map from achievementsBank, hooks scene loading and then loads saved progress.
 * That order matters because loaded entries are matched to templates through the map. CallSignal
 * checks templates against a signal, raises the counters that match and passes each change to
 * AchievementsOverlay for announcement, then saves if anything reports unsaved changes. Leaving
 * the Hangar scene resets per-battle counters, and ForEachAchievementSorted builds the ordered
 * rows the UI draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Achievements
{
    public class AchievementsManager : MonoBehaviour
    {

        #region props
        /// <summary>
        /// Set by the first instance to wake; any later instance destroys its own game object in
        /// Awake and never touches this.
        /// </summary>
        public static AchievementsManager Instance { get; private set; }
        public List<AchievementTemplate> achievementsBank = new List<AchievementTemplate>();
        /// <summary>
        /// Built from achievementsBank in Initialize and keyed by template id; CallSignal iterates
        /// its values and Load and GetOrCreateAchievement(int) look templates up in it.
        /// </summary>
        private Dictionary<int, AchievementTemplate> templateList;

        /// <summary>
        /// Runtime progress keyed by template id; entries appear only lazily through
        /// GetOrCreateAchievement or from Load, so a template with no entry has had no progress
        /// recorded or displayed yet.
        /// </summary>
        private Dictionary<int, AchievementBase> _achievements = new Dictionary<int, AchievementBase>();
        public Dictionary<int, AchievementBase> Achievements
        {
            get { return _achievements; }
        }
        /// <summary>
        /// Name of the last non-Preloader scene loaded, compared in OnLevelFinishedLoading to
        /// detect leaving the Hangar.
        /// </summary>
        private string prevSceneName = string.Empty;
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Initialize must run before Load, since Load reads templateList to match saved ids, and
        /// the map is null until Initialize builds it.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                Initialize();
                SceneManager.sceneLoaded += OnLevelFinishedLoading;
                Load();
            }
        }

        protected virtual void Start() {
        }
        #endregion

        private const string PATH = "AchievementsPrefs/";
        public const string SAVESTRING = "Achievements";

        #region init
        void Initialize()
        {
            templateList = new Dictionary<int, AchievementTemplate>();
            foreach (var ach in achievementsBank)
            {
                // A repeated id is logged and skipped, so the first template with that id is kept.
                if (templateList.ContainsKey(ach.id))
                {
                    Debug.Log("<color=red>Duplicate achievement id " + ach.id + " in " + ach.name + "</color>");
                    continue;
                }
                templateList.Add(ach.id, ach);
            }
            Debug.Log("<color=green>loaded " + templateList.Count + " achievement templates</color>");
        }
        #endregion


        #region methods

        /// <summary>
        /// An enabled template matches when the signal location equals its signalType and the
        /// signal accepts its parameters; challenge and fixedChallenge templates must also be
        /// active quests in QuestManager. Each match raises the counter by exactly 1. The overlay
        /// then compares the counter before and after against the threshold of the current level.
        /// </summary>
        public void CallSignal(SignalParams signal)
        {
            foreach (var template in templateList.Values)
            {
                if (template == null || !template.isEnabled)
                    continue;

                if ((template.type == AchievementTemplate.AchType.challenge || template.type == AchievementTemplate.AchType.fixedChallenge) && (QuestManager.Instance == null || !QuestManager.Instance.IsActiveQuest(template)))
                    continue;

                if (signal.GetSignalLoc() != template.signalType)
                    continue;

                if (!signal.CheckConditions(template.parameters))
                    continue;

                AchievementBase achievement = GetOrCreateAchievement(template);
                int prevCounter = achievement.GetCounter();
                achievement.RiseCounter(1);
                AchievementsOverlay.Instance.CheckIfNeedToAnnounceProgressOrUnlock(achievement, achievement.GetCurrentLevel(), prevCounter);
            }

            // A single save after the loop covers every template this signal touched, and it
            // happens only when some achievement reports unsaved changes.
            if (IsNeedToSave())
                Save();
        }

        /// <summary>
        /// Creates the progress object on first request and stores it, so later calls with the same
        /// id return the same object.
        /// </summary>
        public AchievementBase GetOrCreateAchievement(int templateId)
        {
            var achievement = Achievements.FirstOrDefault(x => x.Key == templateId).Value;
            if (achievement == null)
            {
                var template = templateList.FirstOrDefault(x => x.Key == templateId).Value;
                achievement = new AchievementBase(template);
                Achievements.Add(template.id, achievement);
            }

            return achievement;
        }

        /// <summary>
        /// Same as the id overload but takes the template directly, so no templateList lookup is
        /// needed; the new entry is keyed by template.id.
        /// </summary>
        public AchievementBase GetOrCreateAchievement(AchievementTemplate template)
        {
            var achievement = Achievements.FirstOrDefault(x => x.Key == template.id).Value;
            if (achievement == null)
            {
                achievement = new AchievementBase(template);
                Achievements.Add(template.id, achievement);
            }

            return achievement;
        }

        /// <summary>
        /// Unlike GetOrCreateAchievement, this creates nothing and returns null for a template with
        /// no progress entry yet.
        /// </summary>
        public AchievementBase GetAchievement(AchievementTemplate template)
        {
            return Achievements.FirstOrDefault(x => x.Key == template.id).Value;
        }

        /// <summary>
        /// Only enabled templates of type challenge; fixedChallenge templates are not included
        /// here.
        /// </summary>
        public List<AchievementTemplate> GetChallengeList()
        {
            return templateList.Values.Where(templ => templ.type == AchievementTemplate.AchType.challenge && templ.isEnabled).ToList();
        }

        public List<AchievementTemplate> GetAchevementsList()
        {
            return templateList.Values.Where(templ => templ.type == AchievementTemplate.AchType.achievement && templ.isEnabled).ToList();
        }

        /// <summary>
        /// Virtual, so subclasses may replace it; the base version only persists progress.
        /// </summary>
        public virtual void AddRewardToPlayer(AchievementBase ach)
        {
            Save();
        }

        /// <summary>
        /// Same test as IsRequireSave: true as soon as any one achievement reports unsaved changes.
        /// </summary>
        private bool IsNeedToSave()
        {
            foreach (var achievement in Achievements.Values)
            {
                if (achievement.IsNeedToSave())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the progress under SAVESTRING. With SantaClaus.HidePresents set, nothing is
        /// written or marked saved and no cloud save starts, so the changes stay pending for the next call.
        /// </summary>
        public virtual void Save() {
            if (SantaClaus.HidePresents) return;
            foreach (var achievement in Achievements.Values)
                achievement.Saved();
            // Progress is written as one XML array of SimpledAchievementBase, the reduced form
            // GetAchievementsInDictonary builds, into a single obscured prefs string.
            var writer = new System.IO.StringWriter();
            new XmlSerializer(typeof(SimpledAchievementBase[])).Serialize(writer, GetAchievementsInDictonary().ToArray());
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(SAVESTRING, writer.ToString());

            Debug.LogWarning("<color=green>Saved " + Achievements.Count + " achievements</color>");

            // The cloud save is requested only after the local prefs write.
            BralaVik.SaveCloud.CloudSaveManager.CreateNewSave();
        }

        protected bool IsRequireSave()
        {
            return Achievements.Any(x => x.Value.IsNeedToSave());
        }

        /// <summary>
        /// Virtual so a subclass can supply the saved list another way; the base parses the
        /// obscured prefs string written by Save.
        /// </summary>
        protected virtual SimpledAchievementBase[] LoadList() {
            var reader = new System.IO.StringReader(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(SAVESTRING));
            return (SimpledAchievementBase[])new XmlSerializer(typeof(SimpledAchievementBase[])).Deserialize(reader);
        }

        /// <summary>
        /// Returns early and keeps the in-memory progress when neither plain nor obscured prefs
        /// hold a save; otherwise it clears progress and rebuilds it from LoadList.
        /// </summary>
        public void Load()
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(SAVESTRING)) && string.IsNullOrEmpty(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(SAVESTRING)))
                return;

            // Progress is cleared only once a save is known to exist. A saved entry whose id has
            // no template in templateList is skipped, so ids missing from the bank drop out of
            // progress.
            _achievements.Clear();
            var list = LoadList();
            if (list != null)
                foreach (var saved in list)
                {
                    var template = templateList.FirstOrDefault(x => x.Key == saved.id).Value;
                    if (template == null)
                        continue;

                    var achievement = new AchievementBase(saved, template);
                    Achievements.Add(template.id, achievement);

                    Debug.LogWarning("<color=green>Loaded " + achievement.GetStatus() + "</color>");
                }

            Debug.Log("<color=green>Loaded " + _achievements.Count + " achievements</color>");
        }

        /// <summary>
        /// Only achievements with a counter above zero or at least one completion are returned.
        /// Entries created just for display, for example by ForEachAchievementSorted, are therefore
        /// not written by Save.
        /// </summary>
        public List<SimpledAchievementBase> GetAchievementsInDictonary()
        {
            var list = new List<SimpledAchievementBase>();
            foreach (var it in Achievements)
            {
                if (it.Value.GetCounter() > 0 || it.Value.GetCompleteTimes() > 0)
                    list.Add(it.Value.GetSimpledVersion());
            }
            return list;
        }

        public void ClaimReward(int achievementId)
        {
            var achievement = Achievements.First(x => x.Key == achievementId).Value;
            if (achievement != null && achievement.CanTakeReward())
            {
                achievement.GiveReward();
            }
        }
        
        /// <summary>
        /// Builds one row per progression config of each bank template and creates progress objects
        /// where none exist. The rows are sorted and passed to callback in order. Sort keys:
        /// claimable first, then unlocked, then non-secret before secret, then position in
        /// achievementsBank, then unlock threshold.
        /// </summary>
        public void ForEachAchievementSorted(UnityAction<AchievementsOverlay.AchievementInUI> callback)
        {
            List<AchievementsOverlay.AchievementInUI> resultAchievementList = new List<AchievementsOverlay.AchievementInUI>();
            foreach(AchievementTemplate achievementFromBank in achievementsBank)
            {
                achievementFromBank.ForEachProgressionConfig(progressionConfig => { 
                    resultAchievementList.Add(new AchievementsOverlay.AchievementInUI()
                    {
                        achievement = GetOrCreateAchievement(achievementFromBank),
                        progressionConfig = progressionConfig
                    });
                });
            }
            resultAchievementList.Sort((AchievementsOverlay.AchievementInUI achievementInUI1, AchievementsOverlay.AchievementInUI achievementInUI2) =>
            {
                //нужные показать в начале
                bool achievement1CanTakeReward = achievementInUI1.achievement.CanTakeReward();
                bool achievement2CanTakeReward = achievementInUI2.achievement.CanTakeReward();
                // Comparing the second value with the first puts true before false, so a claimable
                // row sorts ahead of one that is not claimable.
                int result = achievement2CanTakeReward.CompareTo(achievement1CanTakeReward);
                if (result == 0)
                {
                    //чего достигли - покажем выше
                    bool achievement1IsUnlocked = achievementInUI1.achievement.IsUnlocked();
                    bool achievement2IsUnlocked = achievementInUI2.achievement.IsUnlocked();
                    result = achievement2IsUnlocked.CompareTo(achievement1IsUnlocked);
                    if (result == 0)
                    {
                        //то, что секретное - убираем
                        achievement1CanTakeReward = !achievementInUI1.achievement.template.isSecret;
                        achievement2CanTakeReward = !achievementInUI2.achievement.template.isSecret;
                        result = achievement2CanTakeReward.CompareTo(achievement1CanTakeReward);
                        if (result == 0)
                        {
                            //порядок в списке ачивок задается относительно хардкодом, а не какими-то полями
                            int achievementInUiTemplate1Index = achievementsBank.IndexOf(achievementInUI1.achievement.template);
                            int achievementInUiTemplate2Index = achievementsBank.IndexOf(achievementInUI2.achievement.template);
                            // Equal indexes mean both rows are levels of the same template, which
                            // is what the final threshold comparison separates.
                            result = achievementInUiTemplate1Index.CompareTo(achievementInUiTemplate2Index);
                            if (result == 0)
                            {
                                //ещё некоторую сортировку:
                                //- если оба разблокированы - то показываем выше у кого прогресс к разблокировке побольше
                                //- если хоть одна не разблокирована - то у кого прогресс к разблокировке поменьше
                                CodeStage.AntiCheat.ObscuredTypes.ObscuredInt progressValueToUnlock1 = achievementInUI1.progressionConfig.progressValueToUnlock;
                                CodeStage.AntiCheat.ObscuredTypes.ObscuredInt progressValueToUnlock2 = achievementInUI2.progressionConfig.progressValueToUnlock;
                                // Both unlocked: the larger threshold comes first, e.g. 50 before
                                // 10. Otherwise the smaller comes first, e.g. 10 before 50.
                                if (achievement1IsUnlocked && achievement2IsUnlocked)
                                    result = progressValueToUnlock2.GetDecrypted().CompareTo(progressValueToUnlock1);
                                else
                                    result = progressValueToUnlock1.GetDecrypted().CompareTo(progressValueToUnlock2);
                            }
                        }
                    }
                }
                return result;
            });

            foreach(AchievementsOverlay.AchievementInUI achievementInUI in resultAchievementList)
            {
                callback(achievementInUI);
            }
        }

        /// <summary>
        /// Counts only templates that have progress entries, while GetTotalAchievementsCount counts
        /// every bank entry, disabled ones included.
        /// </summary>
        public int GetUnlockedAchievementsCount()
        {
            return Achievements.Count(achievement => achievement.Value.IsUnlocked());
        }

        public int GetTotalAchievementsCount()
        {
            return achievementsBank.Count();
        }
        #endregion

        #region private

        /// <summary>
        /// Resets each oneBattle achievement that is not completed and has progress, so its goal
        /// must be met within one battle. It saves afterwards whether or not anything was reset.
        /// </summary>
        private void OnBattleStarted()
        {
            foreach (var entry in Achievements)
            {
                if (entry.Value.template.oneBattle && !entry.Value.IsCompleted() && entry.Value.GetCounter() > 0)
                    entry.Value.ResetCounter();
            }
            Save();
        }

        /// <summary>
        /// The Instance check keeps a duplicate manager, if it is still subscribed, from reacting.
        /// Preloader loads return before prevSceneName is updated, so Hangar, Preloader, then
        /// Battle still counts as leaving the Hangar. Moving into the Hangar resets nothing.
        /// </summary>
        protected virtual void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            if (Instance != this)
                return;
            if (scene.name.Equals("Preloader"))
                return;
            if (!scene.name.Equals("Hangar") && prevSceneName.Equals("Hangar"))
                OnBattleStarted();
            prevSceneName = scene.name;
        }

        #endregion
    }
}//!ns
