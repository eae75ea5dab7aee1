using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Сцены игры, собранные так, как их собирает редактор Unity: объекты, имена, поля и кнопки
    /// </summary>
    public static class Scenes
    {
        public static readonly int[] Levels = { 1, 2, 3, 101, 1001 };

        public static void Register()
        {
            var config = ScriptableObject.CreateInstance<GameControllerConfig>();
            config.BuildLanguage = BUILD_LANG.ENG;
            Host.RegisterResource("GameControllerConfig", config);
            foreach (var level in Levels)
                Host.RegisterResource("Owl/owl_" + level, Blank("owl_" + level));

            Host.RegisterScene("LogoScene", Logo);
            Host.RegisterScene("MainMenuScene", MainMenu);
            Host.RegisterScene("LoadingScene", Loading);
            Host.RegisterScene("MapScene", Map);
            for (int i = 1; i <= 5; i++)
            {
                string name = "cartoon_" + i;
                Host.RegisterScene(name, () => Cartoon(name));
            }
            Host.RegisterScene("Town", Level);
            foreach (var level in Levels)
                Host.RegisterScene("Level" + level, Level);
        }

        #region Helpers

        public static GameObject Ui(string name, GameObject parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent)
                go.transform.SetParent(parent.transform);
            return go;
        }

        static T Add<T>(string name, GameObject parent = null) where T : Component
        {
            return Ui(name, parent).AddComponent<T>();
        }

        public static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static Text Label(GameObject parent, string name, string text = "")
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        static Image Picture(GameObject parent, string name, Sprite sprite = null)
        {
            var image = Add<Image>(name, parent);
            image.sprite = sprite;
            return image;
        }

        static Button Click(GameObject parent, string name, System.Action action)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(action);
            return button;
        }

        static GameObject Closed(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>Закрытое поле, как его заполняет инспектор</summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static CDialog Dialog(GameObject owner)
        {
            var dialog = owner.AddComponent<CDialog>();
            var panel = Ui("dialog_panel", owner);
            dialog.DialogPanel = panel.AddComponent<Panel>();
            panel.AddComponent<Button>().onClick.AddListener(dialog.Next);
            foreach (var side in new[] { "left_panel", "right_panel" })
            {
                var sidePanel = Ui(side, panel);
                Picture(sidePanel, "pers");
                Label(Ui("paper", sidePanel), side + "_text");
            }
            return dialog;
        }

        #endregion

        static void Logo()
        {
            var manager = new GameObject("GameManager");
            manager.AddComponent<SceneManager>();
            manager.AddComponent<TextReplaceController>();
            manager.AddComponent<SoundManager>().config = ScriptableObject.CreateInstance<SoundManagerConfig>();
            manager.GetComponent<SoundManager>().config.MainMenu = new AudioClip { name = "main_theme" };
            manager.AddComponent<CInGameAwards>();
            var holder = manager.AddComponent<CAwardLevelsHolder>();
            foreach (var award in new[] { "ach_stars_1", "ach_stars", "ach_owl", "ach_tir", "ach_letter", "ach_wood" })
                holder.Awards.Add(new AwardLevels { ShortName = award, Image = Blank(award), Levels = new List<int> { 1, 3, 10 } });
            var levels = manager.AddComponent<CLevelsConfig>();
            levels.LevelsGoldTime = new List<float> { 0, 120, 150, 180 };
            levels.ExtraLevelsGoldTime = new List<float> { 0, 100 };
            levels.CollectorGoldTime = new List<float> { 0, 200 };
            levels.HardLevelsGoldTime = new List<float> { 0, 90, 110, 130 };
            levels.HardExtraLevelsGoldTime = new List<float> { 0, 80 };
            levels.HardCollectorGoldTime = new List<float> { 0, 150 };
            new GameObject("ScreenResolution").AddComponent<CScreenResolutionController>();

            var warning = Ui("ErrorScreenSizeMessagePanel");
            warning.AddComponent<Canvas>();
            Label(warning, "message", "SmallScreenWarning");
            Host.RegisterResource("ErrorScreenSizeMessagePanel", warning);

            var canvas = Ui("LogoCanvas");
            canvas.AddComponent<Canvas>();
            Ui("CLogoScene", canvas).AddComponent<CLogoScene>().mainImage = Picture(canvas, "logo_image");
            Picture(canvas, "studio_logo").gameObject.AddComponent<CLogoChange>();
        }

        static void MainMenu()
        {
            var canvas = Ui("MainMenuCanvas");
            canvas.AddComponent<Canvas>();
            var menu = canvas.AddComponent<CMainMenuScene>();
            menu.playerName = Label(canvas, "playerName", "Player");
            Click(canvas, "Play", menu.MoveToMapScene);
            Click(canvas, "Quit", menu.QuitGame);

            var panel = Closed(Ui("MusicPanel", canvas));
            var music = panel.AddComponent<CMusicPanelController>();
            music.playSprite = Blank("play");
            music.stopSprite = Blank("stop");
            music.SaveText = Label(panel, "SaveText").gameObject;
            music.resource_path = Path.Combine(Application.streamingAssetsPath, "music");
            var tracks = new[] { "Main_Theme", "Map_Theme" };
            music.AudioClips = new AudioClip[tracks.Length];
            for (int i = 0; i < tracks.Length; i++)
            {
                music.AudioClips[i] = new AudioClip { name = tracks[i] };
                var track = Picture(panel, "track_" + i, music.playSprite);
                track.gameObject.AddComponent<Button>().onClick.AddListener(() => music.playBottonClick(track));
                Button save = null;
                save = Click(panel, tracks[i], () => music.copyFile(save));
            }
            Click(panel, "open_folder", music.goToFolder);
            Click(panel, "close_music", () => panel.SetActive(false));
            Click(canvas, "Music", () => panel.SetActive(true));
        }

        static void Loading()
        {
            var loading = Ui("LoadingCanvas").AddComponent<CLoadingScene>();
            loading.progress = Picture(loading.gameObject, "progress");
            Label(loading.progress.gameObject, "press_any_key", "PressAnyKey");
            Picture(loading.gameObject, "Line", Blank("line"));
            var info = Ui("info", loading.gameObject);
            loading.Name = Label(info, "level_name");
            loading.QuoteText = Label(info, "quote");
            loading.HeroineSprite = Blank("heroine");
            loading.Photo = Picture(info, "Photo", loading.HeroineSprite);
        }

        static void Cartoon(string name)
        {
            var cartoon = Ui(name + "_canvas");
            cartoon.AddComponent<CCartoonScene>();
            Picture(cartoon, "frame", Blank(name));
        }

        static void Map()
        {
            var canvas = Ui("MapCanvas");
            canvas.AddComponent<Canvas>();
            var dialog = Dialog(canvas);
            Ui("MapPanel", canvas).AddComponent<StartPanel>();
            var map = canvas.AddComponent<CMapScene>();
            map.debug_levels_count = 3;
            map.extra_levels_count = 1;
            map.collections_levels_count = 1;
            var stars = new[] { "star_new", "star_bronze", "star_silver", "star_gold", "star_closed" };
            for (int i = 0; i < stars.Length; i++)
            {
                map.starSprites[i] = Blank(stars[i]);
                map.extraSprites[i] = Blank("extra_" + stars[i]);
            }
            var mapDialog = canvas.AddComponent<InGameDialog>();
            mapDialog.DialogSprites = new[] { Blank("heroine_portrait"), Blank("owl_portrait") };
            mapDialog.dialog_key = "map_dialog_";

            var scroll = Ui("Scroll", canvas);
            scroll.AddComponent<ScrollRect>();
            var move = Ui("Move", Ui("Viewport", scroll));
            var groups = new[] { "StandartLevels", "ExtraLevels", "ColectionsLevels" };
            for (int group = 0; group < groups.Length; group++)
            {
                var holder = Ui(groups[group], move);
                Picture(holder, "pointer", Blank("pointer"));
            }
            foreach (var level in Levels)
            {
                var holder = move.transform.Find(groups[level < 100 ? 0 : level < 1000 ? 1 : 2]).gameObject;
                Button button = null;
                button = Click(holder, "level_" + level, () => map.MoveToGame(button));
                button.transform.position = new Vector3(level % 100 * 3, level / 100, 0);
                button.gameObject.AddComponent<Image>();
                button.gameObject.AddComponent<LevelButton>().sprites = level < 100 || level > 1000 ? map.starSprites : map.extraSprites;
                var trigger = button.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
                var enter = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter };
                enter.callback.AddListener(e => map.ShowBubble(button));
                trigger.triggers.Add(enter);
            }
            Button town = null;
            town = Click(canvas, "Town", () => map.MoveToGame(town));
            town.gameObject.AddComponent<LevelButton>();
            for (int i = 1; i <= 5; i++)
            {
                Button cartoon = null;
                cartoon = Click(canvas, "cartoon_" + i, () =>
                {
                    map.SetAfterCartooneScene("MapScene");
                    map.MoveToCartoon(cartoon);
                });
            }
            Picture(canvas, "collection_bubble", Blank("collection_bubble"));
            Picture(canvas, "collection_blocker", Blank("collection_blocker"));
            Click(canvas, "gold_star_buble", map.HideGoldStarBubble);
            Click(canvas, "back", map.MoveBackToMenu);
            Click(canvas, "play", map.PlayLastLevel);
            Click(canvas, "quit", map.Quit);
            Click(canvas, "help", () => map.ShowBubble("map_help"));
            map.bubble = Closed(Ui("bubble", canvas));
            Picture(map.bubble, "bubble_image", Blank("bubble"));
            Label(map.bubble, "bubble_text");

            var awards = Ui("Awards", canvas).AddComponent<AwardsControl>();
            var bubble = Ui("award_bubble", canvas).AddComponent<AwardBubble>();
            foreach (var field in new[] { "header", "content", "result" })
                Set(bubble, field, Label(bubble.gameObject, "award_" + field));
            awards.bubble = bubble;
            foreach (var name in new[] { "ach|stars", "ach|owl", "ach|letter" })
            {
                var award = Ui(name, awards.gameObject).AddComponent<Award>();
                award.Sprites = new List<Sprite> { Blank(name + "_bronze"), Blank(name + "_silver"), Blank(name + "_gold") };
                foreach (var image in new[] { "bg", "icon", "frame" })
                    Picture(award.gameObject, image, Blank(name + "_" + image));
                foreach (var text in new[] { "name", "text", "result" })
                    Label(award.gameObject, text);
            }
            AchievmentPanel(canvas);
        }

        static void AchievmentPanel(GameObject parent)
        {
            var panel = Ui("AchievmentPanel", parent);
            Picture(panel, "achievment_image");
            Picture(panel, "achievment_frame", Blank("achievment_frame"));
            Label(panel, "achievment_name");
        }

        static void Level()
        {
            var config = new GameObject("LevelConfig").AddComponent<CLevelConfig>();
            var baseResources = new[] { Blank("food_res"), Blank("metal_res"), Blank("wood_res"), Blank("stone_res") };
            var letter = Blank("letter_res");
            ResourceList.BaseResources = baseResources;
            config.start_resorce = new ResourceList(new[] { 30, 10, 40, 0 });
            config.objectives = new List<CObective>
            {
                new CObective { inventory_name = letter, need_count = 3, dict_text = "objective_letters" },
                new CObective { object_name = "castle", object_stage = "built", dict_text = "objective_castle" }
            };
            config.DialogSprites = new[] { Blank("heroine_portrait"), Blank("worker_portrait") };
            config.dialog_key = "level_dialog_";
            config.next_cartoon = "";

            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("BG Camera").AddComponent<Camera>();

            var waypoints = new GameObject("Waypoints");
            var graph = waypoints.AddComponent<Graph>();
            for (int i = 0; i < 4; i++)
                graph.points.Add(new GraphVertice { point = new Vector3(i * 2, 0, 0) });
            for (int i = 0; i < 3; i++)
                graph.edges.Add(new Edge { start = i, end = i + 1 });
            waypoints.AddComponent<CWaypoints>();
            new GameObject("Units").AddComponent<CUnitController>();

            var workers = new GameObject("Workers");
            var hero = new GameObject("worker").AddComponent<CHero>();
            hero.transform.SetParent(workers.transform);
            new GameObject("image").transform.SetParent(hero.transform);
            Building("WorkerInCage", workers, new Vector3(2, 0, 0), "open", null, null);
            var castle = Building("castle", null, new Vector3(4, 0, 0), "built", baseResources[2], null);
            var castleButton = castle.gameObject.AddComponent<Button>();
            castleButton.onClick.AddListener(() =>
            {
                if (castle.CurrentState == null && CLevelController.Instance.PayPrice(castle.stateController.GetStates[0].Price.Resources))
                    castle.StageProgress(1);
            });
            Building("farm", null, new Vector3(0, 0, 0), "field", null, baseResources[0]).GetComponent<StateController>().CurrentIndex = 0;
            Building("bandit", null, new Vector3(6, 0, 0), "camp", null, null).DangerWeight = 1;
            var owl = Building("owl", null, new Vector3(6, 1, 0), "found", null, null);
            owl.gameObject.AddComponent<PuzzlePart>();

            var canvas = Ui("LevelCanvas");
            canvas.AddComponent<Canvas>();
            var controller = canvas.AddComponent<CLevelController>();
            canvas.AddComponent<CBubble>();
            controller.BaseResources = baseResources;
            var dialog = Dialog(canvas);
            var endDialog = canvas.AddComponent<InGameDialog>();
            endDialog.DialogSprites = config.DialogSprites;
            endDialog.dialog_key = "level_end_dialog_";
            controller.IncomeTextPrefrab = Label(canvas, "income_text").gameObject.AddComponent<CIncomeText>();
            Picture(controller.IncomeTextPrefrab.gameObject, "icon");
            Host.RegisterResource("IncomeText", controller.IncomeTextPrefrab.gameObject);
            controller.incomParent = Ui("incomes", canvas).transform;
            Closed(Picture(canvas, "fireworks", Blank("fireworks")).gameObject);
            Label(canvas, "level_number_text");

            var ui = Ui("InterfacePanel", canvas);
            ui.AddComponent<StartPanel>();
            controller.resource_text = new List<Text>();
            foreach (var resource in baseResources)
                controller.resource_text.Add(Label(ui, resource.name.Replace("_res", "_count")));
            Picture(ui, "bg_top_timer", Blank("bg_top_timer"));
            Picture(ui, "bg_top_no_timer", Blank("bg_top_no_timer"));
            var timing = Ui("timer", ui).AddComponent<CLevelTiming>();
            timing.medalImages = new Image[3];
            timing.medalAnimator = new Animator[3];
            for (int i = 0; i < 3; i++)
            {
                timing.medalImages[i] = Picture(timing.gameObject, "medal_" + (i + 1), Blank("medal_" + (i + 1)));
                timing.medalAnimator[i] = timing.medalImages[i].gameObject.AddComponent<Animator>();
                timing.medalAnimator[i].enabled = false;
            }
            timing.freezeImage = Picture(timing.gameObject, "freeze");
            timing.snowParticle = timing.freezeImage.gameObject.AddComponent<Animator>();

            var objectives = Ui("objectives", ui).AddComponent<CObjectivesController>();
            Label(objectives.gameObject, "level_number_text");
            objectives.objectives_text = new List<Text>();
            for (int i = 0; i < 2; i++)
            {
                objectives.objectives_text.Add(Label(objectives.gameObject, "objective_" + (i + 1)));
                Closed(Picture(objectives.objectives_text[i].gameObject, "tick", Blank("tick")).gameObject);
            }

            var inventory = Ui("inventory", ui).AddComponent<CUIinventory>();
            inventory.inventory_panel = Ui("inventory_panel", inventory.gameObject);
            for (int i = 0; i < 3; i++)
            {
                var slot = Picture(inventory.inventory_panel, "slot_" + i, Blank("slot"));
                Picture(slot.gameObject, "slot_" + i + "_icon");
                Label(slot.gameObject, "slot_" + i + "_count");
                Ui("flash", slot.gameObject).AddComponent<ParticleSystem>();
            }
            Ui("left", inventory.inventory_panel);
            Ui("right", inventory.inventory_panel);

            var inGameMenu = Closed(Ui("in_game_menu", canvas)).AddComponent<Panel>();
            Click(ui, "menu", inGameMenu.Open);
            Click(ui, "to_map", () => controller.ShowSimplePanel("MapScene"));
            Click(inGameMenu.gameObject, "resume", inGameMenu.Close);
            Click(inGameMenu.gameObject, "restart", () => controller.MoveToScene("Restart"));
            Click(inGameMenu.gameObject, "main_menu", () => controller.MoveToScene("MainMenuScene"));

            var simple = Closed(Ui("simple_panel", canvas)).AddComponent<Panel>();
            Label(simple.gameObject, "title");
            Add<Button>("yes_button", simple.gameObject);
            Click(simple.gameObject, "no_button", simple.Close);

            var scroll = Closed(Ui("scroll_panel", canvas)).AddComponent<Panel>();
            Label(scroll.gameObject, "Text");
            Picture(scroll.gameObject, "Image");
            Click(scroll.gameObject, "close_scroll", () => controller.ShowScrollPanel(letter));
            Click(ui, "read_scroll", () => controller.ShowScrollPanel(Blank("Scroll_of_letters")));

            var puzzle = Closed(Ui("new_puzzle_panel", canvas));
            Label(puzzle, "puzzle_text", "NewPuzzle");
            Closed(Label(puzzle, "first_text", "FirstPuzzle").gameObject);

            var result = Closed(Ui("level_result_panel", canvas)).AddComponent<CLevelResult>();
            result.gameObject.AddComponent<Panel>();
            result.title = Label(result.gameObject, "result_title");
            result.time_text = Label(result.gameObject, "result_time");
            var content = Ui("Content", Ui("all", result.gameObject));
            var owlPaper = Ui("OwlPaper", content);
            owlPaper.AddComponent<Animator>().enabled = false;
            Picture(owlPaper, "Owl");
            var medals = Ui("medals", content);
            for (int i = 1; i <= 3; i++)
                Closed(Picture(medals, "star_" + i, Blank("result_star")).gameObject);
            Click(result.gameObject, "continue_button", () => controller.MoveToScene("continue_button"));
            Click(result.gameObject, "Restart", () => controller.MoveToScene("Restart"));

            canvas.GetComponent<CBubble>().Bubbles.Add(Closed(Label(canvas, "hint_bubble", "Hint").gameObject));
            AchievmentPanel(canvas);

            var cheats = canvas.AddComponent<CLevelCheats>();
            cheats.cheatsResources = new[] { baseResources[0], baseResources[1], baseResources[2], baseResources[3], letter };

            Tutorial(castle);
        }

        static InteractableObject Building(string name, GameObject parent, Vector3 position, string stage, Sprite price, Sprite incom)
        {
            var building = new GameObject(name);
            if (parent)
                building.transform.SetParent(parent.transform);
            building.transform.position = position;
            building.AddComponent<Collider2D>();
            var state = new State { StageName = stage };
            if (price)
                state.Price.Resources.AddResource(price, 20);
            if (incom)
                state.Incom.Resources.AddResource(incom, 10);
            building.AddComponent<StateController>().States.Add(state);
            building.AddComponent<BuildingWorkerController>().Workers = 1;
            new GameObject("main_image").transform.SetParent(building.transform);
            var interactable = building.AddComponent<InteractableObject>();
            interactable.Name = name;
            return interactable;
        }

        static void Tutorial(InteractableObject castle)
        {
            var tutorial = Ui("Tutorial");
            tutorial.AddComponent<Canvas>();
            tutorial.AddComponent<CTutorialControl>();
            Click(tutorial, "skip_tutorial", tutorial.GetComponent<CTutorialControl>().OffTutorial);

            var arrow = Ui("arrow").AddComponent<CTutorialArrow>();
            Picture(arrow.gameObject, "arrow_image", Blank("arrow"));
            Host.RegisterResource("TutorialArrow", arrow.gameObject);

            var second = Hint(tutorial, "hint_2", arrow);
            second.needToStart.AddResource(ResourceList.BaseResources[2], 1);
            second.TutorialArrowConfigs = new[] { new TutorialArrowConfig { tipObjectName = "menu" } };
            var first = Hint(tutorial, "hint_1", arrow);
            first.nextHint = second;
            first.TutorialArrowConfigs = new[] { new TutorialArrowConfig { universalObject = castle } };
        }

        static CTutorialHint Hint(GameObject tutorial, string name, CTutorialArrow arrow)
        {
            var hint = Ui(name, tutorial).AddComponent<CTutorialHint>();
            hint.TutorialArrowPrefrab = arrow;
            Label(Picture(hint.gameObject, name + "_image", Blank(name)).gameObject, name + "_text", name);
            return hint;
        }
    }
}
