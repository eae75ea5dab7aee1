/*
 * Moves between scenes, either through LoadingScene or directly after a real-time delay, and keeps
 * one instance alive across loads through the static Instance. MoveToScene stores the target in
 * next_scene and opens LoadingScene. StartLoading must run before GetLoadProgress or
 * ActivateScene, because both use the operation it creates.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Переходы между сценами: через сцену загрузки или сразу
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        public static SceneManager Instance { get; private set; }

        public string next_scene;

        AsyncOperation loading;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// level_N - сцена LevelN с номером уровня N, Town - уровень 0
        /// </summary>
        string SceneName(string name)
        {
            // Resolving a name also sets GameController.CurrentLevelNumber. For example, level_7
            // sets 7 and returns Level7, and Town sets 0 and stays Town.
            if (name == "Town")
                GameController.CurrentLevelNumber = 0;
            if (!name.StartsWith("level_"))
                return name;
            // int.Parse throws if the text after level_ is not a number.
            GameController.CurrentLevelNumber = int.Parse(name.Substring("level_".Length));
            return "Level" + GameController.CurrentLevelNumber;
        }

        public void MoveToScene(string name)
        {
            next_scene = SceneName(name);
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
        }

        public void MoveToSceneFast(string name, float delay)
        {
            StartCoroutine(LoadAfter(SceneName(name), delay));
        }

        IEnumerator LoadAfter(string name, float delay)
        {
            // The wait uses real time, so it still ends while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(delay);
            UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        }

        public void RestartScene()
        {
            // Level7 does not start with level_, so the active name passes through unchanged and
            // CurrentLevelNumber keeps its value.
            MoveToScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        public void StartLoading()
        {
            loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(next_scene);
            // Unity holds the scene back until ActivateScene runs. Until then, progress stops at
            // 0.9 and isDone stays false, so GetLoadProgress stays below 1 until activation.
            loading.allowSceneActivation = false;
        }

        public void ActivateScene()
        {
            loading.allowSceneActivation = true;
        }

        public float GetLoadProgress()
        {
            return loading.isDone ? 1f : loading.progress;
        }
    }
}
