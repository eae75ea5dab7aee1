using UnityEngine;

namespace game
{
    /// <summary>
    /// Диалог со своими картинками и ключом текста
    /// </summary>
    public class InGameDialog : MonoBehaviour
    {
        public Sprite[] DialogSprites;
        public string dialog_key;
        public bool dialog_left_first;

        public void StartInGameDialog(CDialog dialog)
        {
            dialog.MainStart(DialogSprites, null, dialog_key, dialog_left_first);
        }
    }
}
