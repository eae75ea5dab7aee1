/*
 * Fills in the end-of-level panel. It saves achievement progress, shows the level name and final
 * time, and stores the best medal for the level in the profile. It then reveals the earned stars
 * one by one and enables the owl animation afterwards if the profile's owl property for this level
 * is nonzero. Time and medal come from CLevelTiming when present, otherwise from a MajongTimer on
 * the parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Создание страницы результата окончания уровня
    /// </summary>
    public class CLevelResult : MonoBehaviour
    {
        public Text title;
        public Text time_text;

        readonly int StarsCount = 3;

        public void show()
        {
            GetComponent<Panel>().Open();

            if (CInGameAwards.Instance)
            {
                CInGameAwards.Instance.SaveResults();
            }

            int level_num = GameController.CurrentLevelNumber;
            title.text = TextReplaceController.GetLevelName(level_num);

            int time = 0, medal = 0;
            if (CLevelTiming.Instance)
            {
                // The final time includes time added or removed through the timing component's
                // external changes.
                time = (int)(CLevelTiming.Instance.game_main_timer + CLevelTiming.Instance.externalChangedTime);
                medal = CLevelTiming.Instance.medal;
            }
            else if (transform.parent.GetComponent<Majong.MajongTimer>())
            {
                time = (int)transform.parent.GetComponent<Majong.MajongTimer>().FullTime;
                medal = transform.parent.GetComponent<Majong.MajongTimer>().Medal;
            }
            // Example: 125 seconds are shown as 2:05.
            var min = time / 60;
            var sec = time % 60;
            var timeStr = string.Format("{0}:{1:00}", min, sec);
            time_text.text = TextReplaceController.GetTextWithParameter<string>("Time", timeStr);

            // Получить сохранённую информацию о заработанной медали.
            // При OK, если заработана, сохранить новое значение в профиль
            string propertyName = string.Format("level{0}_medal", level_num);
            int prevMedalScore = ProfileManager.GetProperty(propertyName);
            // A finished level stores at least 1 even with no medal, and a lower score never
            // replaces a higher one: stored 2 and new 3 store 3, while stored 3 and new 1 keep 3.
            int newMedalScore = 1;
            if (medal > 0)
            {
                newMedalScore = medal;
            }
            if (newMedalScore > prevMedalScore)
            {
                ProfileManager.SetProperty(propertyName, newMedalScore);
            }
            ProfileManager.SaveProfile();

            Sprite owlSprite = Resources.Load<Sprite>(string.Format("Owl/owl_{0}", level_num));
            Image Owl = transform.Find("all").Find("Content").Find("OwlPaper").Find("Owl").GetComponent<Image>();
            Owl.sprite = owlSprite;

            Animator owlAnimator = null;
            // Left null otherwise, so StarAnimation enables no animator.
            if (ProfileManager.GetProperty(string.Format("Owl ({0})", level_num)) != 0)
            {
                owlAnimator = Owl.GetComponentInParent<Animator>();
            }

            StartCoroutine(StarAnimation(medal, owlAnimator));

        }

        // Отображение звёзд при достижении их числа
        private IEnumerator StarAnimation(int medal, Animator owlAnimator)
        {
            // Activates the first medal stars, pausing one real second after each, and hides the
            // rest without waiting; realtime waits run even while Time.timeScale is 0.
            Transform medals = transform.Find("all").Find("Content").Find("medals");

            for (int i = 0; i < StarsCount; i++)
            {
                bool worked = i < medal;
                medals.GetChild(i).gameObject.SetActive(worked);
                yield return new WaitForSecondsRealtime(worked ? 1f : 0f);
            }

            if (owlAnimator)
            {
                owlAnimator.enabled = true;
            }
        }
    }
}
