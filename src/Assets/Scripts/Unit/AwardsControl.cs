using UnityEngine;

namespace game
{
    /// <summary>
    /// Экран наград: значения наград из профиля и тексты подсказок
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
                int next = award.setRichedValue(ProfileManager.GetProperty(key));
                award.setFullTipText(TextReplaceController.GetTextByKey(key + "_name"), TextReplaceController.GetTextByKey(key + "_text"),
                    next > 0 ? TextReplaceController.GetTextWithParameter("award_next", next) : TextReplaceController.GetTextByKey("award_done"));
            }
        }
    }
}
