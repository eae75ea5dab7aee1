/*
 * Runs a two-sided character dialog. MainStart checks its inputs, sets up the portraits and shows
 * the first line. After that, each Next call either continues an over-long line or moves to the
 * next one. Lines come from TextReplaceController under keys built from strings_key plus a counter
 * that starts at 1, and the speaking side alternates with every line. While a line is on screen
 * the game is paused through Time.timeScale. When a key has no text, or the inputs are unusable,
 * HidePanel closes the dialog and opens the StartPanel found among this object's children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// скрипт диалога
    /// </summary>
    public class CDialog : MonoBehaviour
    {
        public Panel DialogPanel;

        public GameObject LeftPanel;
        public GameObject RightPanel;

        Image PersLeft;
        Image PersRight;

        Text TextLeft;
        Text TextRight;

        /// <summary>
        /// Character limit of one displayed chunk; TextCuter splits longer lines at or before this
        /// index.
        /// </summary>
        readonly int maxLength = 150;

        Sprite[] persSprites;

        string strings_key;
        /// <summary>
        /// Number of the last line requested; the first key looked up is strings_key followed by 1.
        /// </summary>
        int current_string;

        bool isLeftActiv = true;
        /// <summary>
        /// True while textPart still holds the rest of a cut line, so Next shows that rest before
        /// fetching a new line.
        /// </summary>
        bool notAllText;

        string textPart;

        AudioSource audioSource;
        public AudioClip WriteClip;

        private Sprite[] itemSprites;

        /// <summary>
        /// Finds the portrait images and text fields by child name, so DialogPanel needs left_panel
        /// and right_panel children, each with pers and paper inside.
        /// </summary>
        void Awake()
        {
            LeftPanel = DialogPanel.transform.Find("left_panel").gameObject;
            RightPanel = DialogPanel.transform.Find("right_panel").gameObject;

            PersLeft = LeftPanel.transform.Find("pers").GetComponent<Image>();
            PersRight = RightPanel.transform.Find("pers").GetComponent<Image>();

            TextLeft = LeftPanel.transform.Find("paper").GetComponentInChildren<Text>();
            TextRight = RightPanel.transform.Find("paper").GetComponentInChildren<Text>();
        }

        /// <summary>
        /// основная функция старт панельки
        /// </summary>
        /// <param name="_persSprites">Лист картинок для персонажей</param>
        /// <param name="_itemSprites">Лист картинок для предметов</param>
        /// <param name="_strings_key">ключ для получения текста</param>
        /// <param name="_isLeftActiv">указывает, какой персонаж является активным</param>
        public void MainStart(Sprite[] _persSprites, Sprite[] _itemSprites, string _strings_key, bool _isLeftActiv)
        {
            audioSource = this.gameObject.AddComponent<AudioSource>();

            persSprites = _persSprites;
            if (persSprites == null)
                persSprites = new Sprite[0];

            itemSprites = _itemSprites;
            if (itemSprites == null)
                itemSprites = new Sprite[0];

            strings_key = _strings_key;
            if (strings_key == null)
                strings_key = "";

            isLeftActiv = _isLeftActiv;



            // Without the text service, a key prefix or at least one portrait there is nothing to
            // show, so the dialog closes and the start panel opens instead.
            if (!TextReplaceController.IsInstance || strings_key == "" || persSprites.Length == 0)
            {
                HidePanel();
                return;
            }

            RightPanel.SetActive(false);
            LeftPanel.SetActive(false);
            DialogPanel.Open();

            current_string = 0;

            // With a single portrait the left side is forced active, so index 0 is the only sprite
            // index used.
            isLeftActiv |= (persSprites.Length <= 1);

            // The first portrait goes left when the left side is active; otherwise it goes right
            // and the second goes left. The right portrait is hidden when only one sprite exists.
            PersLeft.sprite = persSprites[isLeftActiv ? 0 : 1];
            bool isSecondSprite = persSprites.Length > 1;
            PersRight.gameObject.SetActive(isSecondSprite);
            if (isSecondSprite)
                PersRight.sprite = persSprites[isLeftActiv ? 1 : 0];

            // ShowNextString flips isLeftActiv before showing, so the side chosen above is not the
            // one that speaks first.
            ShowNextString();
        }

        /// <summary>
        /// Looks up the display name stored under _name plus "_name". A lookup that returns its key
        /// unchanged counts as missing; then the last underscore-separated part is dropped and the
        /// shorter key is tried once. Example: for hero_2 it tries hero_2_name, then hero_name.
        /// </summary>
        string getNameByKey(string _name)
        {
            string post = "_name";

            string result = TextReplaceController.GetTextByKey(_name + post);
            if (result != _name + post)
                return result;

            // 2 попытки поискать абстрактные имена
            _name = _name.Substring(0, _name.LastIndexOf('_'));
            result = TextReplaceController.GetTextByKey(_name + post);

            return result;
        }

        /// <summary>
        /// при нажатии на экран текстового окна
        /// </summary>
        public void Next()
        {
            // Clicks are ignored while some other panel is the current one.
            if (!DialogPanel.IsCurrent)
                return;

            if (notAllText)
                ShowNextStringPart();
            else
                ShowNextString();
        }

        void ShowNextString()
        {
            if (WriteClip)
                SoundManager.StartSound(this, audioSource, WriteClip);

            isLeftActiv = !isLeftActiv;
            current_string++;
            string nextString = strings_key + current_string;
            string res = nextString;
            if (TextReplaceController.IsInstance)
                res = TextReplaceController.GetTextByKey(nextString);

            // The text service returned the key itself, meaning no such line exists, so the dialog
            // ends here.
            if (res == nextString) // конец
            {
                HidePanel();
                return;
            }

            (isLeftActiv ? TextRight : TextLeft).text = TextCuter(res);

            // Only the first persSprites.Length lines change the speaker's portrait, each to the
            // sprite at current_string - 1; later lines keep the portraits as they are.
            if (current_string <= persSprites.Length)
            {
                Image pers = isLeftActiv ? PersRight : PersLeft;
                pers.sprite = persSprites[current_string - 1];

                pers.SetNativeSize();

                // The sprite pivot is in pixels while RectTransform.pivot is normalised, so each
                // coordinate is divided by the sprite size: a pivot of (50, 0) in a 100 x 200
                // sprite gives (0.5, 0).
                Vector2 pivot = new Vector2(
                    pers.sprite.pivot.x / pers.sprite.rect.size.x,
                    pers.sprite.pivot.y / pers.sprite.rect.size.y);
                pers.rectTransform.pivot = pivot;
            }
            // After the flip, true shows the right panel, which received the text, and hides the
            // left one.
            RightPanel.SetActive(isLeftActiv);
            LeftPanel.SetActive(!isLeftActiv);

            // A line holding a single dash still updates portraits and panels but is passed over
            // at once; the recursion ends at the first missing key.
            if (res == "-") //запуск след строки, если она тире
            {
                ShowNextString();
                return;
            }

            // Pauses scaled time while the line is on screen.
            Time.timeScale = 0;
        }

        /// <summary>
        /// Returns the part of text that fits maxLength, keeps the rest in textPart and sets
        /// notAllText when a cut was made. It searches backwards from index 150 for a sentence end,
        /// then a comma, then a space. The chunk stops before that character and the character is
        /// appended again, except a space, which becomes "...". With none of them the text is cut
        /// at exactly 150 characters plus "...". Example: 200 characters with a '.' at index 120
        /// give characters 0–119 plus "." and textPart from index 121.
        /// </summary>
        string TextCuter(string text)
        {
            notAllText = text.Length > maxLength;
            if (!notAllText)
                return text;

            string replacingChar;
            int maxSubstringEnd = text.LastIndexOfAny(new char[] { '.', '!', '?', ';' }, maxLength);
            if (maxSubstringEnd < 0)
            {
                maxSubstringEnd = text.LastIndexOf(',', maxLength);
                if (maxSubstringEnd < 0)
                {
                    replacingChar = "...";
                    maxSubstringEnd = text.LastIndexOf(' ', maxLength);
                    if (maxSubstringEnd < 0)
                    {
                        textPart = text.Substring(maxLength);
                        return text.Substring(0, maxLength) + replacingChar;
                    }
                }
                else
                    replacingChar = ",";
            }
            else
                replacingChar = text[maxSubstringEnd].ToString();

            textPart = text.Remove(0, maxSubstringEnd + 1);
            return text.Substring(0, maxSubstringEnd) + replacingChar;
        }

        /// <summary>
        /// Continues a cut line; both text fields get the next chunk, because only the active
        /// side's panel is visible.
        /// </summary>
        void ShowNextStringPart()
        {
            string res = TextCuter(textPart);

            TextLeft.text = res;
            TextRight.text = res;
        }

        /// <summary>
        /// Ends the dialog: stops this component's coroutines, closes the panel and opens the
        /// StartPanel under this object, even an inactive one.
        /// </summary>
        public void HidePanel()
        {
            StopAllCoroutines();
            DialogPanel.Close();

            GetComponentInChildren<StartPanel>(true).Open();
        }
    }
}
