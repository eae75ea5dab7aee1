/*
 * Builds the level map. Start marks level 0 as earned, gates cartoon buttons by medals, sets up
 * the standard, town, collection (collector mode only) and extra level buttons with unlock states
 * and hover hints, reports star, owl and extra-level achievements, scrolls to an open level, shows
 * a one-time dialog and saves the profile. Unlocking goes through GetPreviousIndex, which reads
 * the activator arrays by index group, and AllPreviousDone, which checks medals on the levels it
 * returns. InstantiateButtons fills lastLevels, which Start's scrolling and PlayLastLevel read
 * afterwards, so Awake must create it first. Public methods serve as UI handlers for scene changes
 * and the hint bubble.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace game
{
    public class CMapScene: MonoBehaviour {

        public AudioClip bonusLevelMove;
        public GameObject bubble;

        /// <summary>
        /// Standard buttons level_1 to level_N are built and counted for achievements, and a medal
        /// on level N itself hides the collection blocker.
        /// </summary>
        public int debug_levels_count = 13; //количество стандартных уровней которые можно показывать в редакторе

        public int extra_levels_count = 18;//количество дополнительных уровней которые можно показывать в редакторе
        public int collections_levels_count = 15; //количество коллекционных уровней которые можно показывать в редакторе

        public Sprite[] extraSprites = new Sprite[5]; //спрайты для дополнительных уровней. Всего 5 - новые/наполовину заполненные/на треть заполненные/100%/закрыто
        public Sprite[] starSprites = new Sprite[5];//спрайты для стантартных уровней. Всего 5 - новые/бронза/серебро/золото/закрыто
        //0-уровень дается по умолчанию
        public int[] standartLevelActivators = new int[] //масиив для стандартных уровней, где указываются на какой уровень надо пройти, чтобы открылся этот уровень. Извиняйте за плохое название переменных :(
                                               { 0,  1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, };

        /// <summary>
        /// Read by GetPreviousIndex with the level's last two digits: level 103 reads entry 3,
        /// which is 102, so 102 needs a medal first. Level 101 reads 101, its own index, so
        /// AllPreviousDone treats it as always open, and level 102 waits on 101.
        /// </summary>
        public int[] extraLevelActivators = new int[] //массив для дополнительных уровней, где указываются на какой уровень из стандартных надо пройти, чтобы открылся этот уровень
                                        { 0,  101, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114 };
        /// <summary>
        /// Same scheme for collection levels: level 1004 reads entry 4, which is 1003, and level
        /// 1001 points at itself, so it is open from the start.
        /// </summary>
        public int[] collectionsLevelActivators = new int[] //массив для коллекционных уровней, где указываются на какой уровень из стандартных надо пройти, чтобы открылся этот уровень
                                        { 0,  1001, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014 };
        private RectTransform Move; //берем обьект который двигаем
        /// <summary>
        /// The first open but unplayed level found in each group: slot 0 is standard, slot 1 extra,
        /// slot 2 collection. A value of -1 means none was found.
        /// </summary>
        private int[] lastLevels;

        private void Awake()
        {
            lastLevels = new int[] {-1, -1, -1};
            Move = GameObject.Find("Move").GetComponent<RectTransform>();

        }

        /// <summary>
        /// Enables each cartoon_N button only when the level in cartoonActivation[N] has a medal;
        /// with map cheats on, the scene's own button states are kept.
        /// </summary>
        private void SetCartoons()
        {
            if (GameController.IsMapCheats)
                return;
            // Entry N belongs to button cartoon_N; the loop starts at 1, so entry 0 is never read.
            int[] cartoonActivation = {0, 0, 7, 50, 1001, 1010};
            //0-первый уровень по умолчанию, 7-один игра пройдена треть звезд, 50 - треть стандартных уровней пройдена на три звезды, 1001 - открыт первый колекционный уровень, 1010 - прохождение трети коллекционных уровней
            for (int i = 1; i < cartoonActivation.Length; i++)
            {
                int progress = ProfileManager.GetLevelMedal(cartoonActivation[i]);
                GameObject cartoonButton = GameObject.Find("cartoon_" + i);
                if (cartoonButton != null)
                {
                    cartoonButton.GetComponent<Button>().interactable = progress > 0;
                }
            }
        }

        private void Start() // вешаем эвенты
        {
            ProfileManager.SetProperty("level0_medal", 1);
            bool isCheats = GameController.IsMapCheats;
            bool isCollectorMode = GameController.IsCollectorMode;
            SetCartoons();

            Transform ExtraSubUI = Move.Find("ExtraLevels");
            Transform StandartSubUI = Move.Find("StandartLevels");
            Transform ColectionsSubUI = Move.Find("ColectionsLevels");
            InstantiateButtons(StandartSubUI, debug_levels_count, 0, isCheats, starSprites);
            // The town uses index 0, whose activator is itself, so AllPreviousDone always returns
            // true for it and it stays interactable.
            InstantiateTown();
            if (isCollectorMode)
                 InstantiateButtons(ColectionsSubUI, collections_levels_count, 1000, isCheats, starSprites);

            // ChangeAchivment ignores repeats here, because once 1 is stored the difference is 0.
            if (ProfileManager.GetLevelMedal(1) == 3)
            {
                ChangeAchivment ("ach_stars_1", 1);
            }
            {
                // Counts medal-3 levels over both the standard and the collection range, whether
                // or not collector mode is on; e.g. 4 standard and 2 collection levels give 6. The
                // owl block below uses the same two ranges with Owl (N) properties.
                int count = 0;
                for (int i = 1; i <= debug_levels_count; i++) //достижения
                {
                    if (ProfileManager.GetLevelMedal(i) == 3)
                        count++;
                }
                for (int i = 1; i <= collections_levels_count; i++) //достижения
                {
                    if (ProfileManager.GetLevelMedal(i + 1000) == 3)
                        count++;
                }
                ChangeAchivment ("ach_stars", count);
            }
            {
                int count = 0;
                for (int i = 1; i <= debug_levels_count; i++) //достижения
                {
                    if (ProfileManager.GetProperty("Owl (" + i + ")") != 0)
                        count++;
                }
                for (int i = 1; i <= collections_levels_count; i++) //достижения
                {
                    if (ProfileManager.GetProperty("Owl (" + (i + 1000) + ")") != 0)
                        count++;
                }
                ChangeAchivment("ach_owl", count);
            }

            InstantiateButtons(ExtraSubUI, extra_levels_count, 100, isCheats, extraSprites);
            // This local hides the bubble field and refers to collection_bubble, which starts
            // hidden and is shown only under the conditions below.
            GameObject bubble = GameObject.Find("collection_bubble");
            if (bubble != null)
                bubble.SetActive(false);
            if (ProfileManager.GetLevelMedal(debug_levels_count) > 0)
            {
                if (GameObject.Find("collection_blocker"))
                GameObject.Find("collection_blocker").SetActive(false);

                // Invites the player into collections only in collector mode and only until level
                // 1001 has a medal.
                if (ProfileManager.GetLevelMedal(1001) <= 0 && isCollectorMode)
                {
                    if (bubble != null)
                        bubble.SetActive(true);
                }
            }

            {
                int count = 0;
                // Counts medal-3 extra levels from 101 to 100 plus the activator array length
                // minus one, e.g. 101 to 115 with 16 entries, not extra_levels_count.
                for (int i = 1; i < extraLevelActivators.Length; i++) //достижения
                {
                    if (ProfileManager.GetLevelMedal(i + 100) == 3)
                        count++;
                }
                ChangeAchivment("ach_tir", count);
            }

            // Collector mode prefers the collection group's open level, otherwise the standard one
            // is used; the extra slot is never chosen, and GetLastLevel makes the same choice.
            int index = isCollectorMode && lastLevels[2] > 0 ? lastLevels[2] : lastLevels[0];

            if (index > 0)
            {
                //для 1 гигантское падение производительности, если умножать global matrix. Переводим игровую систему координат к матрице UI и обратно
                Vector3 level = GameObject.Find($"level_{index}").transform.position;
                // Zeroing z before negating keeps the content on its plane, e.g. a level at (300,
                // -50, 5) moves Move to (-300, 50, 0).
                level.z = 0;
                Move.position = -level;
                //для 2 независимо от размера/расположения уровня, нормальзуем его чтобы не было выходов за рамки
                ScrollRect scroll = Move.parent.parent.GetComponent<ScrollRect>();
                Vector2 posScrollRect = scroll.normalizedPosition;
                // Clamps both axes to 0..1 so the shift cannot leave the view past the scroll
                // bounds, e.g. (1.3, -0.2) becomes (1, 0).
                posScrollRect = Vector2.Min(Vector2.Max(posScrollRect, Vector2.zero), Vector2.one);
                scroll.normalizedPosition = posScrollRect;
            }

            // Map_Dialog is set before the dialog starts, so it appears on the first visit only;
            // the true argument lets an inactive CDialog be found.
            if (ProfileManager.GetProperty("Map_Dialog") <= 0)
            {
                ProfileManager.SetProperty("Map_Dialog", 1);
                GetComponent<InGameDialog>().StartInGameDialog(FindObjectsOfType<Canvas>()[0].GetComponentInChildren<CDialog>(true));
            }
            ProfileManager.SaveProfile();
        }

        /// <summary>
        /// Keeps the last reported total in a profile property named after the achievement and
        /// reports only growth: with 4 stored and a count of 7, it adds 3 and stores 7. A count of
        /// 2 changes nothing, and 4 stays stored.
        /// </summary>
        private void ChangeAchivment(string achName, int count)
        {
            int achieveProgress = count - ProfileManager.GetProperty(achName);
            if (achieveProgress > 0)
            {
                CInGameAwards.Instance.AddProgress(achName, achieveProgress);
                ProfileManager.SetProperty(achName, count);
            }
         }

        void InstantiateTown()
        {
            int index = 0;
            LevelButton button = GameObject.Find("Town")?.GetComponent<LevelButton>();
            button.InitButton(index);
            button.SetInteractable(AllPreviousDone(index));
            AddEventTrigers(index, button);
        }

        /// <summary>
        /// Sets up buttons level_(shift+1) to level_(shift+count) under the holder and skips
        /// missing ones. progress is the medal InitButton returns. A level with no medal whose
        /// prerequisites all have medals becomes -1, open but unplayed, and gets the pointer.
        /// Buttons are interactable when progress is nonzero or cheats are on, and the return value
        /// is how many levels have a medal.
        /// </summary>
        int InstantiateButtons(Transform LevelsHolder, int level_count, int shift, bool isCheats, Sprite[] sprites)
        {
            int numOpenLevels = 0;
            int firstOpenLevelIndex = 0;
            Transform pointer = LevelsHolder.Find("pointer");
            for (int i = shift + 1; i <= level_count + shift; i++)
            {
                LevelButton button = LevelsHolder.Find("level_" + i)?.GetComponent<LevelButton>();
                if (button)
                {
                    int progress = button.InitButton(i);
                    //медали мы получаем из конопки - поэтому чтобы считать количество медалей 1ым блоком логики для каждого типа уровней
                    if (progress > 0)
                        numOpenLevels++;
                    // The loop keeps going, so with several such levels the last in index order is
                    // recorded and holds the pointer.
                    if (progress == 0 && AllPreviousDone(i))
                    {
                        progress = -1;
                        firstOpenLevelIndex = i;
                        if (pointer)
                            pointer.transform.position = button.transform.position;
                    }
                    button.SetInteractable(progress != 0 || isCheats);
                    AddEventTrigers(i, button);
                }
            }
            if (firstOpenLevelIndex <= 0)
                return numOpenLevels;

            // The group comes from the index: 5 gives slot 0, 105 gives slot 1, and 1005 gives 10,
            // which is capped to slot 2.
            int lastLevelIndex = firstOpenLevelIndex / 100;
            if (lastLevelIndex > 2)
                lastLevelIndex = 2;
            lastLevels[lastLevelIndex] = firstOpenLevelIndex;
            return numOpenLevels;
        }

        /// <summary>
        /// Adds a new EventTrigger component on each call. Entering shows the prerequisite hint,
        /// which ShowBubbleNamedButton skips for interactable buttons, and leaving hides the
        /// bubble. i is a parameter, so each closure keeps its own level.
        /// </summary>
        private void AddEventTrigers(int i, LevelButton buttonObject)
        {

            EventTrigger trigger = buttonObject.gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter};
            entry.callback.AddListener((e) => ShowBubbleNamedButton(buttonObject.GetComponent<Button>(), GetPreviousIndex(i)));
            trigger.triggers.Add(entry);

            EventTrigger.Entry entry_exit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
            entry_exit.callback.AddListener((e) => HideBubble());
            trigger.triggers.Add(entry_exit);
        }

        /// <summary>
        /// Reads the activator in base-10000 chunks and requires a medal on each chunk's level.
        /// With the current activators, all below 10000, that is one level, e.g. level 3 checks
        /// level 2. An activator equal to the level itself, as for level 1 or the town at 0, or an
        /// activator of 0, returns true.
        /// </summary>
        private bool AllPreviousDone(int i)
        {
            int previousLevel = GetPreviousIndex(i);
            if (previousLevel == i)
                return true;
            while (previousLevel > 0)
            {
                if (ProfileManager.GetLevelMedal(previousLevel % 10000) <= 0)
                    return false;

                previousLevel /= 10000;
            }
            return true;
        }

        /// <summary>
        /// Only the last two digits index the array, so level 1005 (group 10) reads index 5. Every
        /// group above 1 falls to the collection array.
        /// </summary>
        private int GetPreviousIndex(int i)     // каждый уровень имеет индекс вида xyy, где х номер группы, a yy - уровень в группе
        {
            // activators у уровней ищут предыдущий уровень, а не группу
            int level_group = i / 100;           //первая цифра это номер "группы" уровней
            int level = i % 100;                 // две последние это номер уровня в группе
            if (level_group <= 0)
                return standartLevelActivators[level];       // группа 0 - обычные. Для обычных уровней всегда есть предыдущий стандарктный.
            else if (level_group <= 1)
                return extraLevelActivators[level];          // группа 1 - дополнительные. Для них предыдущий уровень может быть или обычный или дополнительный   
            else
                return collectionsLevelActivators[level];    // группа 2 - коллекционные. Для них предыдущий уровень может быть или обычный или коллекционный
        }

        public void MoveToGame(Button _button)  //переход на кокретный уровень
        {
            SceneManager.Instance.MoveToScene(_button.gameObject.name);
        }

        public void SetAfterCartooneScene(string sceneName)
        {
            ProfileManager.SetString("AfterCartooneScene", sceneName);
        }

        public void MoveToCartoon(Button _button)  //переход на кокретный уровень
        {
            SceneManager.Instance.MoveToScene(_button.name);
        }

        public void MoveBackToMenu()
        {
            SceneManager.Instance.MoveToSceneFast("MainMenuScene", 0);
        }

        public void ShowBubble(Button _button) //показывает пиктограмму с номером игры
        {
            if (!_button.interactable || Input.GetMouseButton(0))
                return;
            bubble.SetActive(true);
            // Drops the first six characters, the length of level_, so level_105 parses to 105.
            int i = int.Parse(_button.gameObject.name.Remove(0, 6));
            // Shows the last two digits, minus 60 when they exceed 60, and any index above 60 gets
            // the suffix: 105 shows 5 (A), 65 shows 5 (A) and 12 shows 12.
            string text = i % 100 > 60 ? (i % 100 - 60).ToString() : (i % 100).ToString();
            if (i > 60)
                text += " (A)";

            bubble.transform.position = _button.transform.position;
            Text t_bubble = bubble.GetComponentInChildren<Text>();
            Transform rect = bubble.GetComponentInChildren<Image>().transform;
            t_bubble.text = text;
            bubble.transform.localScale = new Vector3(1, 1, 1);
            rect.localScale = new Vector3(1, 1, 1);
        }

        public void ShowNamedBubble(Button _button) //показывает пиктограмму с названием кнопки для кноепок городов
        {
            if (!_button.interactable)
                return;
            bubble.SetActive(true);
            Transform bubble_fon = bubble.transform;
            Text t_bubble = bubble.GetComponentInChildren<Text>();
            Transform rect = bubble.GetComponentInChildren<Image>().transform;

            bubble_fon.position = _button.transform.position;
           
            // The name splits at its last underscore into a text key and a parameter: a_b_c gives
            // key a_b and parameter c. With no underscore, LastIndexOf returns -1 and Remove
            // throws.
            int separatorIndex = _button.gameObject.name.LastIndexOf('_');
            string textKey = _button.gameObject.name.Remove(separatorIndex);
            string parameter = _button.gameObject.name.Remove(0, textKey.Length + 1);

            t_bubble.text = TextReplaceController.GetTextWithParameter<String>(textKey, parameter);
            bubble.transform.localScale = new Vector3(1,1,1);
            rect.localScale = new Vector3(1, 1, 1);
        }

        public void ShowBubble(string key) // показывает подсказку в центре экрана
        {
            bubble.SetActive(true);
            bubble.transform.position = Vector2.zero;
            bubble.GetComponentInChildren<Text>().text = TextReplaceController.GetText(key);
        }

        public void ShowBubbleNamedButton(Button _button, int openLevel) // показывает подсказку для окошек которые закрыты
        {
            // Only locked buttons get this hint; openLevel is the prerequisite index from
            // GetPreviousIndex, shown through its short level name.
            if (_button.interactable)
                return;
            bubble.SetActive(true);
            bubble.transform.position = _button.transform.position;
            Text t_bubble = bubble.GetComponentInChildren<Text>();
            Transform rect = bubble.GetComponentInChildren<Image>().transform;
            t_bubble.text = TextReplaceController.GetTextWithParameter<String>("AfterLevel", TextReplaceController.GetShortLevelName(openLevel)); // получаем предыдущий уровень
            bubble.transform.localScale = new Vector3(1, 1, 1);
            rect.localScale = new Vector3(1, 1, 1);
        }

        public void HideGoldStarBubble()
        {
            GameObject go_star_bubble = GameObject.Find("gold_star_buble");
            go_star_bubble.SetActive(false);
        }

        public void PlayLastLevel()
        {
            // Clicks the remembered level's button in code. With no open level, the name is
            // level_-1, nothing is found and the null-conditional skips the call.
            GameObject lastLevel = GameObject.Find($"level_{GetLastLevel()}");
            lastLevel?.GetComponent<Button>().onClick.Invoke();
        }

        private int GetLastLevel()
        {
            if (GameController.IsCollectorMode && lastLevels[2] > 0)
                return lastLevels[2];
            return lastLevels[0];
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void HideBubble()
        {
            if (bubble)
                bubble.SetActive(false);
        }

    }
}
