using UnityEngine.SceneManagement;

namespace ObvoTra.Extensions
{
    /// <summary>
    /// The game's scenes; each member's name is the scene's name.
    /// </summary>
    public enum SceneEnum
    {
        Menu,
        Market,
        Story_City
    }

    /// <summary>
    /// Scene loading for the game's scripts.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The scene the game opens once the start has connected.
        /// </summary>
        public static void LoadStartScene()
        {
            Load(SceneEnum.Menu, false);
        }

        /// <summary>
        /// With blackPage the global Core's black page covers the switch.
        /// </summary>
        public static void Load(SceneEnum scene, bool blackPage)
        {
            if (blackPage && global::Core.Instance && global::Core.Instance.BlackPageRefrence)
            {
                global::Core.Instance.BlackPageRefrence.Show("", () =>
                {
                    SceneManager.LoadScene(scene.ToString());
                    global::Core.Instance.BlackPageRefrence.Hide(null);
                });
            }
            else
            {
                SceneManager.LoadScene(scene.ToString());
            }
        }

        public static void LoadAdditive(string sceneName)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }
    }
}
