using UnityEngine;

namespace BralaVik.SaveCloud
{
    /// <summary>A backup of the game's merged save in the cloud, kept apart from the regular cloud save.</summary>
    public class GPServicesSaveLoad
    {
        public const string BackupName = "backup";
        private static GPServicesSaveLoad instance;

        public static GPServicesSaveLoad Instance
        {
            get { return instance ?? (instance = new GPServicesSaveLoad()); }
        }

        public void CloudBackup()
        {
            CloudSave.Write(BackupName, SingletonObject<JsonSaveLoadManager>.Instance.GetDataInJson());
        }

        public void CloudBackupRestore()
        {
            string data = CloudSave.Read(BackupName);
            if (data != null)
                SingletonObject<JsonSaveLoadManager>.Instance.LoadDataFromJson(data);
            else
                Debug.LogWarning("No cloud backup to restore");
        }
    }
}
