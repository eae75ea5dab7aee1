/*
 * Tracks achievement progress for the current level and shows an animated banner when an
 * achievement is reached. Progress arrives through AddProgress, either as a ResourceList whose
 * sprite names map to achievement keys or as a key and a count; only keys preloaded into
 * level_awards are counted. CheckAchievment compares level progress plus the total stored in
 * ProfileManager against the static Achievments list. On success it moves that key's level count
 * into the profile and queues a banner. SaveResults moves every remaining level count into the
 * profile; the banner needs an AchievmentPanel object that is looked up after each matching scene
 * load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace game
{
    /// <summary>Структура данных о достижении</summary>
    public struct Achievment
    {
        /// <summary>Название ресурса-достиежния</summary>
        public string Need;
        /// <summary>Требуемое для получения количество</summary>
        public int NeedCount;
        /// <summary>Картинка достижения</summary>
        public Sprite Image;
        /// <summary>Имя показываемое в плашке-анимации достижения</summary>
        public string Name;
        /// <summary>Является ли ачивка выполненной</summary>
        public bool isComplete;
        /// <summary>Ключ полученное достижение</summary>
        public string Key;

        /// <summary>конструктор для структуры достижения</summary>
        /// <param name="_need">Название ресурса-достиежния</param>
        /// <param name="_needCount">Требуемое для получения количество</param>
        /// <param name="_image">Картинка достижения</param>
        /// <param name="_name">Имя показываемое в плашке-анимации достижения</param>
        public Achievment(string _need, int _needCount, Sprite _image, string _name,string _key)
        {
            Need = _need;
            NeedCount = _needCount;
            Image = _image;
            Name = _name;
            isComplete = false;
            Key = _key;
        }
    }

    public class CInGameAwards : MonoBehaviour
    {
        /// <summary>
        /// Points at the most recently enabled instance.
        /// </summary>
        public static CInGameAwards Instance { get; private set; }
        /// <summary>
        /// Shared achievement list; while it is null CheckAchievment does nothing.
        /// </summary>
        public static List<Achievment> Achievments = null;
        /// <summary>
        /// Progress gained in the current level per achievement key, not yet added to the profile.
        /// </summary>
        private Dictionary<string, int> level_awards;

        public List<string> award_medal_image;

        const float showTime = 3f;
        RectTransform achievmentPanel;

        /// <summary>
        /// Start time of the most recently queued banner; ShowPanel uses it to space banners one
        /// showTime apart.
        /// </summary>
        float lastStartTime;

        StringBuilder stringBuilder = new StringBuilder();

        private void OnEnable()
        {
            Instance = this;

            // Starting three seconds ahead delays banners triggered soon after enabling: one
            // triggered one second in waits five seconds.
            lastStartTime = Time.unscaledTime + showTime;


            // Re-enabling recreates the counters, which drops any level progress not yet saved.
            award_medal_image = new List<string>();
            level_awards = new Dictionary<string, int>();

            level_awards.Add("ach_road_1", 0);
            level_awards.Add("ach_road_2", 0);
            level_awards.Add("ach_wigwam", 0);
            level_awards.Add("ach_city", 0);
            level_awards.Add("ach_wreath", 0);
            level_awards.Add("ach_bandit", 0);
            level_awards.Add("ach_garden", 0);
            level_awards.Add("ach_people", 0);
            level_awards.Add("ach_tir", 0);
            level_awards.Add("ach_stars", 0);
            level_awards.Add("ach_owl", 0);
            level_awards.Add("ach_town", 0);
            level_awards.Add("ach_stars_1", 0);
            level_awards.Add("ach_food", 0);
            level_awards.Add("ach_TNT", 0);
            level_awards.Add("ach_stone", 0);
            level_awards.Add("ach_gold", 0);
            level_awards.Add("ach_wood", 0);

            level_awards.Add("ach_letter", 0);
            level_awards.Add("ach_tools", 0);

            // Removed again in OnDisable, so only an enabled instance reacts to scene loads.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnDisable()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        /// <summary>
        /// Сохранение результатов после каждого уровня
        /// </summary>
        public void SaveResults()
        {
            // Adds each level count to the matching profile property, e.g. profile 10 and level 4
            // store 14.
            foreach (KeyValuePair<string, int> pair in level_awards)
            {
                ProfileManager.SetProperty(pair.Key, ProfileManager.GetProperty(pair.Key) + pair.Value);
            }
            // Iterating a copy of the keys lets the values be zeroed without changing the
            // collection being enumerated; zeroing stops a later call from adding them twice.
            level_awards.Keys.ToList().ForEach((k) =>
            {
                level_awards[k] = 0;
            });
            ProfileManager.SaveProfile();
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            // Level and town scenes, and the map scene, each supply their own AchievmentPanel;
            // when none is found, the stored reference stays as it was.
            if (scene.name.Contains("Level") || scene.name.Contains("Town"))
            {
                GameObject achievmentPanel = GameObject.Find("AchievmentPanel");
                if (!achievmentPanel)
                    return;

                this.achievmentPanel = achievmentPanel.GetComponent<RectTransform>();
            }
            if (scene.name.Contains("Map"))
            {
                FindObjectOfType<AwardsControl>().SetAwardsValue(true);
                GameObject achievmentPanel = GameObject.Find("AchievmentPanel");
                if (!achievmentPanel)
                    return;

                this.achievmentPanel = achievmentPanel.GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Добавить ресурсы для штрафа
        /// </summary>
        /// <param name="resList">лист ресурсов</param>
        /// <param name="isAddHiden">доавлять открытые ресурсы или нет</param>
        public void AddProgress(ResourceList resList, bool isAddHiden)
        {
            // Only entries whose IsNeedShow result differs from isAddHiden are counted, so passing
            // true selects the entries IsNeedShow rejects.
            foreach (KeyValuePair<Sprite, int> pair in resList)
            {
                if (ResourceList.IsNeedShow(pair.Key) != isAddHiden)
                {

                    // Farmer and Indian strokes count towards ach_people and train loads towards
                    // ach_road_1; other hidden resources use the sprite name itself as the key.
                    if (pair.Key.name == "farmer_stroke" || pair.Key.name == "indian_stroke")
                    {
                        AddProgress("ach_people", pair.Value);
                    }
                    else if (pair.Key.name == "train_load_objective")
                    {
                        AddProgress("ach_road_1", pair.Value);
                    }
                    else if (!ResourceList.IsNeedShow(pair.Key))
                        AddProgress(pair.Key.name, pair.Value);
                    else
                    {
                        // Shown resources map to ach_ plus the sprite name without _res, so
                        // gold_res becomes ach_gold.
                        stringBuilder.Clear().Append("ach_").Append(pair.Key.name).Replace("_res", "");
                        AddProgress(stringBuilder.ToString(), pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Запуск прогресса для достижения на текущем уровне
        /// </summary>
        /// <param name="_name">название ресурса</param>
        /// <param name="_count">число ресурсов</param>
        public void AddProgress(string _name, int _count)
        {
            // Keys not added in OnEnable are ignored.
            if (!level_awards.ContainsKey(_name))
                return;

            level_awards[_name] += _count;
            CheckAchievment(_name);
        }

        /// <summary>
        /// Returns early without a banner panel or achievement list; the level count still grows
        /// and is checked again on the next AddProgress for that key.
        /// </summary>
        private void CheckAchievment(string _name)
        {
            if (achievmentPanel == null) return;
            if (Achievments == null) return;

            for (int i = 0; i < Achievments.Count; i++)
            {
                Achievment achiev = Achievments[i];

                if (_name != achiev.Need)
                    continue;

                int currentLevelAchieve = level_awards[_name];
                int absoluteAchieve = ProfileManager.GetProperty(_name);

                // Example: NeedCount 50, profile 30 and level 25 give 55, which completes it.
                if (!achiev.isComplete && achiev.NeedCount <= currentLevelAchieve + absoluteAchieve)
                {
                    // Achievment is a struct, so the modified copy must be written back to the
                    // list; that is what keeps it from completing again.
                    achiev.isComplete = true;
                    Achievments[i] = achiev;
                    // The level count moves into the profile now and is zeroed, so SaveResults
                    // will not add it a second time.
                    ProfileManager.SetProperty(_name, ProfileManager.GetProperty(_name) + level_awards[_name]);
                    ProfileManager.SaveProfile();
                    level_awards[_name] = 0;
                    ShowPanel(achiev, achievmentPanel);
                }
            }
        }

        /// <summary>
        /// Queues a banner after the previous one; dt is the time left until the last banner's slot
        /// ends. Last start at 10 s and a trigger at 11 s give a 2 s wait and a new last start of
        /// 13 s. A trigger at 20 s gives a negative dt, no wait and a last start of 20 s.
        /// </summary>
        private void ShowPanel(Achievment achiev, RectTransform panel)
        {
            float dt = lastStartTime + showTime - Time.unscaledTime;
            StartCoroutine(MovePanel(achiev, dt, panel));
            lastStartTime = Time.unscaledTime + Mathf.Max(dt, 0f);
        }

        /// <summary>
        /// Slides the panel up by its own height, holds it and slides it back, each phase a third
        /// of showTime. Realtime waits and unscaled delta time keep it moving while Time.timeScale
        /// is 0.
        /// </summary>
        private IEnumerator MovePanel(Achievment achiev, float waitTime, RectTransform panel)
        {
            if (waitTime > 0)
                yield return new WaitForSecondsRealtime(waitTime);

            float timePart = showTime / 3f;

            // The panel must hold the image at child 0 and the name text at child 2.
            panel.GetChild(0).GetComponent<Image>().sprite = achiev.Image;
            panel.GetChild(2).GetComponent<Text>().text = achiev.Name;

            Vector2 minVector = new Vector2(0, panel.anchoredPosition.y);
            Vector2 maxVector = minVector + new Vector2(0, panel.sizeDelta.y);

            float lastTime = 0;

            while (lastTime < timePart)
            {
                panel.anchoredPosition = Vector2.Lerp(minVector, maxVector, lastTime / timePart);
                yield return null;
                lastTime += Time.unscaledDeltaTime;
            }
            panel.anchoredPosition = maxVector;

            yield return new WaitForSecondsRealtime(timePart);

            lastTime = Time.unscaledDeltaTime;

            while (lastTime < timePart)
            {
                panel.anchoredPosition = Vector2.Lerp(maxVector, minVector, lastTime / timePart);
                yield return null;
                lastTime += Time.unscaledDeltaTime;
            }
            panel.anchoredPosition = minVector;
        }
    }
}
