/*
 * Shows a level's stored medal on its map button, or a locked image when the button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Кнопка уровня на карте: медаль из профиля
    /// </summary>
    public class LevelButton : MonoBehaviour
    {
        /// <summary>новые/бронза/серебро/золото/закрыто</summary>
        public Sprite[] sprites = new Sprite[0];

        int medal;

        public int InitButton(int level)
        {
            // A negative stored medal is treated as 0.
            medal = Mathf.Max(ProfileManager.GetLevelMedal(level), 0);
            return medal;
        }

        public void SetInteractable(bool interactable)
        {
            GetComponent<Button>().interactable = interactable;
            // With fewer than five sprites the image is left unchanged. Otherwise a disabled
            // button shows sprite 4, and an enabled one shows the medal index from InitButton.
            if (sprites.Length > 4)
                GetComponent<Image>().sprite = sprites[interactable ? medal : 4];
        }
    }
}
