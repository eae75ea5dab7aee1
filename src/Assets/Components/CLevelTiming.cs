/*
 * Counts level time and takes medals away as time runs out, starting from three. Each medal has
 * its own limit in timers, indexed by medal - 1, and its clock restarts when the previous medal is
 * lost; the matching image drains to show the time left. ChangeCurentTimer can shift this clock
 * when resources are spent. Relax mode, chosen by easy difficulty or StopTimer, keeps only the
 * total time running, and Update stays off until two frames have passed and the game is unpaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// скрипт игрового времени, управляет и подсчитывает медали.
    /// </summary>
    public class CLevelTiming : MonoBehaviour
    {
        public float game_main_timer { get; private set; } // общее игровое полное время(используется при завершении)
        /// <summary>
        /// Medal clock; reset to 0 each time a medal is lost.
        /// </summary>
        float gameCurrentTimer = 0; // полное игровое время без заморозки

        public float externalChangedTime { get; private set; } //дополнительное время заморозки

        public Image[] medalImages;
        public Image freezeImage;
        public Animator snowParticle;

        public Animator[] medalAnimator;

        float[] timers = new float[3];

        public int medal { get; private set; }

        public static CLevelTiming Instance { get; private set; } //синглтон

        bool isRelaxMode;

        private void OnEnable()
        {
            Instance = this;
        }

        void Start()
        {
            medal = 3;
            audioSource = this.gameObject.AddComponent<AudioSource>();
            externalChangedTime = 0;
            // Limits for one, two and three medals: 60 s, 80 s and the level's gold time.
            timers = new float[] { 60f, 80f, CLevelConfig.Gold_time };

            isRelaxMode = ProfileManager.IsExist() ? ProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY : false;
            StartCoroutine(DelayedStart());

            if (!isRelaxMode)
                return;

            // Relax mode hides all the timing UI children.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                this.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Keeps Update off for at least two frames and as long as Time.timeScale is zero, for
        /// example while a dialog holds the game paused.
        /// </summary>
        IEnumerator DelayedStart()
        {
            enabled = false;
            Debug.Log("_______________Time Off");
            yield return null;
            yield return null;
            while (Time.timeScale <= 0)
            {
                yield return null;
            }
            Debug.Log("_______________Time On");
            enabled = true;
        }

        public void StopTimer()
        {
            isRelaxMode = true;
        }

        void Update()
        {
            // Total time runs in every mode.
            game_main_timer += Time.deltaTime;

            if (isRelaxMode)
                return;

            gameCurrentTimer += Time.deltaTime;

            // At zero medals the index is -1 and counting stops.
            int index = medal - 1;
            if (index < 0)
                return;

            float timer = timers[index];
            // Share of the current limit still left: a gold time of 120 s with 30 s elapsed gives
            // 0.75. fillAmount only ever decreases here.
            float f = (timer - gameCurrentTimer) / timer;

            if (medalImages[index].fillAmount > f)
                medalImages[index].fillAmount = f;


            if (f > 0)
                return;

            // если время че/выш,
            SoundManager.StartSound(this, audioSource, Timeout);
            medalImages[index].gameObject.SetActive(false);
            if (medalAnimator[index])
                medalAnimator[index].enabled = true;

            // The next medal's limit is timed from zero.
            medal--;
            gameCurrentTimer = 0;
        }

        /// <summary>
        /// Дополнительное время за трату ресурсов
        /// </summary>
        /// <param name="delta">приращение контроллируемое</param>
        public void ChangeCurentTimer(float delta)
        {
            // A positive delta uses up the current medal's time and a negative one gives it back;
            // the sum is kept so the result screen can add it to the final time.
            gameCurrentTimer += delta;
            externalChangedTime += delta;
        }

        /// <summary>
        /// Fades the freeze overlay in over about one second, holds it for delta - 2 seconds with
        /// snow running, and fades it out, so the effect lasts about delta seconds of scaled time.
        /// </summary>
        public IEnumerator setFreezePause(float delta)
        {
            Color _color = freezeImage.color;
            snowParticle.SetBool("isWorking", true);
            for (float f = 0; f <= 1; f += Time.deltaTime)
            {
                _color.a = f;
                freezeImage.color = _color;
                yield return null;
            }

            yield return new WaitForSeconds(delta - 2);

            snowParticle.SetBool("isWorking", false);
            for (float f = 1; f >= 0; f -= Time.deltaTime)
            {
                _color.a = f;
                freezeImage.color = _color;
                yield return null;
            }
        }

        public AudioClip Timeout;
        AudioSource audioSource;
    }
}
