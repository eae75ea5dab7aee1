using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Скрипт, управляющий главным меню
    /// </summary>
    public class CMainMenuScene : MonoBehaviour
    {
        /// <summary>
        /// закрывает игру
        /// </summary>
        public void QuitGame()
        {
            Application.Quit();
        }

        /// <summary>отображает текущую страницу выбора режима</summary>
        [SerializeField]
        Panel game_mode_panel;

        /// <summary>отображает страницу выбора персонажа</summary>
        [SerializeField]
        Panel collection_close_panel;

        const string mapSceneStr = "MapScene";

        /// <summary>
        /// Отобразить карту мира
        /// </summary>
        public void MoveToMapScene()
        {
            var sceneName = mapSceneStr;
            // The first map visit shows cartoon_1 first; MapScene is stored as the scene to open
            // after it.
            if (ProfileManager.GetProperty("Map_first_start") <= 0)
            {
                ProfileManager.SetProperty("Map_first_start", 1);
                ProfileManager.SetString("AfterCartooneScene", mapSceneStr);
                sceneName = "cartoon_1";
            }
            SceneManager.Instance.MoveToSceneFast(sceneName, 3);
        }

        #region Test Part

        public Text playerName;
        #endregion
    }
}
