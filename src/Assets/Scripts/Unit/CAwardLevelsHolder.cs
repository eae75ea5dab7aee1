/*
 * Keeps award thresholds on an object that survives scene loads. At Start, it rebuilds
 * CInGameAwards.Achievments with one entry per threshold of each award. An entry counts as
 * complete when the profile value under the award's short name reaches that threshold. Names come
 * from TextReplaceController, which returns the key when it has no instance yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    [Serializable]
    public class AwardLevels
    {
        public string ShortName;
        public Sprite Image;
        public List<int> Levels = new List<int>();
    }

    /// <summary>
    /// Пороги наград; заполняет список достижений CInGameAwards
    /// </summary>
    public class CAwardLevelsHolder : MonoBehaviour
    {
        public static CAwardLevelsHolder Instance { get; private set; }

        public List<AwardLevels> Awards = new List<AwardLevels>();

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            // A new list replaces any earlier one rather than adding to it.
            CInGameAwards.Achievments = new List<Achievment>();
            foreach (var award in Awards)
                for (int i = 0; i < award.Levels.Count; i++)
                {
                    // Ids combine the short name and the threshold index, so thresholds {10, 50}
                    // under wood give wood_0 and wood_1.
                    var achievment = new Achievment(award.ShortName, award.Levels[i], award.Image,
                        TextReplaceController.GetTextByKey(award.ShortName + "_name"), award.ShortName + "_" + i);
                    achievment.isComplete = ProfileManager.GetProperty(award.ShortName) >= award.Levels[i];
                    CInGameAwards.Achievments.Add(achievment);
                }
        }

        public List<int> getLevelsByShortName(string shortName)
        {
            var award = Awards.Find(a => a.ShortName == shortName);
            // An unknown short name gives a fresh empty list, so FindLastIndex on it returns -1.
            return award != null ? award.Levels : new List<int>();
        }
    }
}
