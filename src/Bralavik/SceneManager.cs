using System.Linq;

namespace Bralavik
{
    /// <summary>
    /// The game's levels and scene loading through the engine's SceneManager.
    /// </summary>
    public class SceneManager : SingletonObject<SceneManager>
    {
        public string mainMenuSceneName = "MainMenu";
        public GameLevelInfo[] gameLevels;

        /// <summary>Finds a level by scene name, whether or not it is enabled.</summary>
        public GameLevelInfo GetMapByNameNoFilter(string sceneName)
        {
            return gameLevels.FirstOrDefault(x => x.sceneName == sceneName);
        }

        public void LoadMainMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(mainMenuSceneName);
        }
    }
}
