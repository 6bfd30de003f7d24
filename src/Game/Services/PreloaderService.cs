using UnityEngine;

namespace Game.Services
{
    /// <summary>
    /// Lives in the "init" scene and survives every scene load; on start it goes on to the main
    /// menu. Every scene change goes through LoadScene.
    /// </summary>
    public class PreloaderService : MonoBehaviour
    {
        public static PreloaderService instance;

        public string firstScene = "mainmenu";

        public void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void Start()
        {
            if (instance == this)
            {
                LoadScene(firstScene);
            }
        }

        /// <summary>
        /// There is no loading screen, so showLoader changes nothing.
        /// </summary>
        public void LoadScene(string sceneName, bool showLoader = true)
        {
            Application.LoadLevel(sceneName);
        }
    }
}
