using UnityEngine;

namespace BralaVik.SaveCloud
{
    /// <summary>
    /// Keeps a copy of the game's merged save (JsonSaveLoadManager) in the cloud and loads it back.
    /// </summary>
    public class CloudSaveManager
    {
        public const string SaveName = "save";
        public static bool enableAutoloadCloud = true;

        private static CloudSaveManager current;

        public static CloudSaveManager getCurrent()
        {
            return current ?? (current = new CloudSaveManager());
        }

        /// <summary>Stores the current saved data in the cloud; a save refused by one of the parts is skipped.</summary>
        public static void CreateNewSave()
        {
            if (SingletonObject<JsonSaveLoadManager>.Instance == null)
                return;
            try
            {
                CloudSave.Write(SaveName, SingletonObject<JsonSaveLoadManager>.Instance.GetDataInJson());
            }
            catch (System.Exception e)
            {
                Debug.LogError("Cloud save skipped: " + e.Message);
            }
        }

        /// <summary>Loads the cloud save into the game, if there is one.</summary>
        public void ManualStartInit()
        {
            string data = CloudSave.Read(SaveName);
            if (data != null && SingletonObject<JsonSaveLoadManager>.Instance != null)
                SingletonObject<JsonSaveLoadManager>.Instance.LoadDataFromJson(data);
        }

        public void DeleteSave()
        {
            CloudSave.Delete(SaveName);
        }

        public void ShowUI()
        {
            CloudSave.ShowSavedGamesUI();
        }
    }
}
