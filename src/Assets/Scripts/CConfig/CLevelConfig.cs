/*
 * Holds the per-level settings placed in the scene, reachable through the static Instance that
 * Awake sets, so the last one to wake replaces any earlier one. Gold_time asks the shared levels
 * config for the gold-medal time of the current level number and profile difficulty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// Настройки уровня: стартовые ресурсы, цели, диалог
    /// </summary>
    public class CLevelConfig : MonoBehaviour
    {
        public static CLevelConfig Instance { get; private set; }

        public ResourceList start_resorce = new ResourceList();
        public List<CObective> objectives;

        public Sprite[] DialogSprites;
        public Sprite[] DialogImage;
        public string dialog_key;
        public bool dialog_left_first;

        public UnityEvent EndLevelEvent = new UnityEvent();
        public string next_cartoon = "";

        /// <summary>Время на золотую медаль для текущего уровня и сложности</summary>
        public static float Gold_time
        {
            // Reads the difficulty from the profile on every access, so a changed difficulty shows
            // at once.
            get { return CLevelsConfig.Instance.GetGoldTime(GameController.CurrentLevelNumber, ProfileManager.CurrentProfileDifficulty); }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
