/*
 * Fills every Award under this object, active or not, from the profile. For each award, its name
 * with '|' turned into '_' serves as the profile key, the threshold key and the text prefix.
 * SetAwardsValue also passes the bubble to each award first when isStart is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Экран наград: значения и медали наград из профиля, тексты подсказок
    /// </summary>
    public class AwardsControl : MonoBehaviour
    {
        public AwardBubble bubble;

        public void SetAwardsValue(bool isStart)
        {
            foreach (var award in GetComponentsInChildren<Award>(true))
            {
                if (isStart)
                    award.parentStart(bubble);
                string key = award.name.Replace('|', '_');
                int value = ProfileManager.GetProperty(key);
                int next = award.setRichedValue(value);
                // Finds the highest threshold reached and caps it at the last sprite. With
                // thresholds {10, 50, 100}, a value of 60 gives 1 and a value of 5 gives -1.
                int medal = Mathf.Min(CAwardLevelsHolder.Instance.getLevelsByShortName(key).FindLastIndex(l => value >= l), award.Sprites.Count - 1);
                // At -1 no sprite is set. Otherwise the sprite goes to the second Image that
                // GetComponentsInChildren finds on the award and its children.
                if (medal >= 0)
                    award.GetComponentsInChildren<Image>()[1].sprite = award.Sprites[medal];
                // A next value above 0 fills the award_next text; otherwise the award_done text is
                // shown.
                award.setFullTipText(TextReplaceController.GetTextByKey(key + "_name"), TextReplaceController.GetTextByKey(key + "_text"),
                    next > 0 ? TextReplaceController.GetTextWithParameter("award_next", next) : TextReplaceController.GetTextByKey("award_done"));
            }
        }
    }
}
