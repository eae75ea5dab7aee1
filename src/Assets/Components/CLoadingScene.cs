/*
 * Shows a loading screen while the game's SceneManager loads the next scene. It fills in the level
 * name and quote or hides them, and resets the time scale. It drives a progress bar until loading
 * completes and at least one second has passed, then destroys itself. The object survives the
 * scene switch so it can finish its bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Загрузочная сцена, отображает лоадин уровня. 
    /// </summary>
    public class CLoadingScene : MonoBehaviour
    {
        public Image progress;

        public float max_timer = 3;

        void Start()
        {
            // isLevel only selects the captions; Load is started with false, so its wait-for-key
            // branch is skipped.
            bool isLevel = SceneManager.Instance.next_scene.Contains("evel");

            ChooseCurentImage(isLevel);

            // Restores normal speed, since code such as the dialog can leave the scale at 0.
            Time.timeScale = 1f;
            StartCoroutine(Load(false));
            DontDestroyOnLoad(this.gameObject);
        }

        float amountSpeed = 1f;
        IEnumerator Load(bool isLevel)
        {
            progress.transform.GetChild(0).gameObject.SetActive(false);
            SceneManager.Instance.StartLoading();

            float startTime = Time.unscaledTime;
            progress.fillAmount = 0;

            SceneManager.Instance.ActivateScene();

            while (SceneManager.Instance.GetLoadProgress() < 1f)
            {
                yield return null;
                // Loading fills 14/15 of the bar and elapsed time adds one thirtieth per second:
                // 50% loaded after 3 s gives about 0.57.
                progress.fillAmount = SceneManager.Instance.GetLoadProgress() * (14f / 15f) + (Time.unscaledTime - startTime) / 30f;
                Debug.Log("Load 1 / 2 progress: " + progress.fillAmount);
            }

            if (isLevel)
            {
                progress.transform.GetChild(0).gameObject.SetActive(true);

                while (!Input.anyKey)
                {
                    yield return null;
                }
            }

            float dt = Time.unscaledTime - startTime;
            // Keeps the screen up for at least one second from the start of loading.
            while (dt < 1f)
            {
                progress.fillAmount = (14f / 15f) + dt / 30f;
                Debug.Log("Load 2 / 2 progress: " + progress.fillAmount);
                yield return null; dt = Time.unscaledTime - startTime;
            }
            Destroy(this.gameObject);
        }

        #region Change curent impage part

        public Sprite HeroineSprite;
        public Image Photo;
        public Text Name;
        public Text QuoteText;

        void ChooseCurentImage(bool isLevel)
        {
            if (isLevel)
            {
                // Level loads show the level name and quote; other loads hide that block.
                this.transform.Find("Line").gameObject.SetActive(false);

                Name.text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);

                QuoteText.text = TextReplaceController.GetTextThroughParameter<int>("ToLevelString", GameController.CurrentLevelNumber);
            }
            else
                Name.transform.parent.gameObject.SetActive(false);
        }

        #endregion
    }
}
