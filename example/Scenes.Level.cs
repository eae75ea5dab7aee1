/*
 * Builds the playable level scene, used by Town and every LevelN scene. It sets up a level
 * configuration with four base resources and two objectives, cameras, a four-point waypoint chain,
 * the buildings, and a LevelCanvas carrying CLevelController and all panels. The steps depend on
 * order: ResourceList.BaseResources is set before any price refers to it by index, and the worker
 * object exists before Components finds worker/image. The castle is passed to Components and
 * Tutorial at the end. Building creates each building with one State and a worker slot, while
 * Tutorial and Hint build two chained hints pointing at the castle and the menu button.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public static partial class Scenes
    {
        static void Level()
        {
            var config = new GameObject("LevelConfig").AddComponent<CLevelConfig>();
            var baseResources = new[] { Blank("food_res"), Blank("metal_res"), Blank("wood_res"), Blank("stone_res") };
            var letter = Blank("letter_res");
            // This is a shared static array, and later code picks entries by index: 2 for wood and
            // 3 for stone.
            ResourceList.BaseResources = baseResources;
            config.start_resorce = new ResourceList(new[] { 30, 10, 40, 0 });
            // The letter objective needs 3 letter_res, and the castle objective waits for castle
            // to reach stage "built".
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
            // The points sit at x = 0, 2, 4, 6, and the three edges link them in a chain 0-1-2-3.
            // Farm, WorkerInCage, castle and bandit are placed at those same x values.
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
            // The castle's only state costs 20 wood (baseResources[2]) and has no income.
            var castle = Building("castle", null, new Vector3(4, 0, 0), "built", baseResources[2], null);
            var castleButton = castle.gameObject.AddComponent<Button>();
            // The price is paid only when the castle has no current state: && skips PayPrice
            // otherwise, and StageProgress(1) runs only after a successful payment.
            castleButton.onClick.AddListener(() =>
            {
                if (castle.CurrentState == null && CLevelController.Instance.PayPrice(castle.stateController.GetStates[0].Price.Resources))
                    castle.StageProgress(1);
            });
            var farm = Building("farm", null, new Vector3(0, 0, 0), "field", null, baseResources[0]);
            // Unlike the castle, the farm gets CurrentIndex 0, and its click handler reads
            // farm.CurrentState directly.
            farm.GetComponent<StateController>().CurrentIndex = 0;
            farm.gameObject.AddComponent<Button>().onClick.AddListener(() =>
                CLevelController.Instance.AddResource(CLevelController.Instance.UseAllIncomeResourcesBonus(farm.CurrentState.Incom.Resources), farm.transform.position));
            var profit = farm.gameObject.AddComponent<ResourseProfitChanger>();
            profit.Resourse = baseResources[0];
            Building("bandit", null, new Vector3(6, 0, 0), "camp", null, null).DangerWeight = 1;
            var owl = Building("owl", null, new Vector3(6, 1, 0), "found", null, null);
            owl.gameObject.AddComponent<PuzzlePart>();

            var canvas = Ui("LevelCanvas");
            canvas.AddComponent<Canvas>();
            var controller = canvas.AddComponent<CLevelController>();
            canvas.AddComponent<CBubble>();
            controller.BaseResources = baseResources;
            Dialog(canvas);
            // The canvas thus carries two dialog components: the CDialog from Dialog, and this
            // InGameDialog with its own key prefix and the same portraits as config.
            var endDialog = canvas.AddComponent<InGameDialog>();
            endDialog.DialogSprites = config.DialogSprites;
            endDialog.dialog_key = "level_end_dialog_";
            // Built with no parent, so the income text template stays outside the canvas and is
            // registered by name with Host.
            controller.IncomeTextPrefrab = Add<Text>("income_text").gameObject.AddComponent<CIncomeText>();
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
            // There are three medals, each with a disabled Animator stored at the same index as
            // its image.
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
            // There are two objective labels, one per entry in config.objectives, each with a
            // hidden tick.
            for (int i = 0; i < 2; i++)
            {
                objectives.objectives_text.Add(Label(objectives.gameObject, "objective_" + (i + 1)));
                Closed(Picture(objectives.objectives_text[i].gameObject, "tick", Blank("tick")).gameObject);
            }

            var inventory = Ui("inventory", ui).AddComponent<CUIinventory>();
            inventory.inventory_panel = Ui("inventory_panel", inventory.gameObject);
            // Slots slot_0..slot_2 each get an icon, a count label and a flash particle system.
            for (int i = 0; i < 3; i++)
            {
                var slot = Picture(inventory.inventory_panel, "slot_" + i, Blank("slot"));
                Picture(slot.gameObject, "slot_" + i + "_icon");
                Label(slot.gameObject, "slot_" + i + "_count");
                Ui("flash", slot.gameObject).AddComponent<ParticleSystem>();
            }
            Ui("left", inventory.inventory_panel);
            Ui("right", inventory.inventory_panel);

            // Closed returns the object after SetActive(false), so the panel starts hidden and the
            // console cannot click its buttons while it stays inactive.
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
            // One ResourceList holding a single letter is reused by every pick_letter click. Three
            // clicks match the need_count of the letter objective.
            var oneLetter = new ResourceList();
            oneLetter.AddResource(letter, 1);
            Click(ui, "pick_letter", () => controller.AddResource(oneLetter));
            Click(ui, "farm_bonus", () => profit.AddBonusIncomeResource(5));
            Click(ui, "farm_percent", () => profit.AddBonusIncomePercent(50));
            // The chest drops at x = 8, right of the last waypoint at x = 6.
            Click(canvas, "chest", () => controller.AddRandomRes(new Vector3(8, 0, 0)));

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

            // Fetches the CBubble added to the canvas earlier and registers a hidden hint bubble
            // with it.
            canvas.GetComponent<CBubble>().Bubbles.Add(Closed(Label(canvas, "hint_bubble", "Hint").gameObject));
            AchievmentPanel(canvas);

            var cheats = canvas.AddComponent<CLevelCheats>();
            // The cheats cover all four base resources plus the letter.
            cheats.cheatsResources = new[] { baseResources[0], baseResources[1], baseResources[2], baseResources[3], letter };

            // These run last because both need the castle, and Components needs worker/image,
            // built above.
            Components(canvas, castle);
            Tutorial(castle);
        }

        /// <summary>
        /// Creates a building at position under an optional parent, with a Collider2D, one State
        /// named stage, one worker slot and a main_image child, then adds an InteractableObject
        /// named after the object. A price sprite adds 20 of that resource to the state's price and
        /// an income sprite adds 10 to its income; null leaves them unset.
        /// </summary>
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
            // false keeps the child's local position at zero, so it sits on the building.
            new GameObject("main_image").transform.SetParent(building.transform, false);
            var interactable = building.AddComponent<InteractableObject>();
            interactable.Name = name;
            return interactable;
        }

        /// <summary>
        /// Builds a separate Tutorial canvas with a skip button, registers the arrow as
        /// TutorialArrow, and chains two hints.
        /// </summary>
        static void Tutorial(InteractableObject castle)
        {
            var tutorial = Ui("Tutorial");
            tutorial.AddComponent<Canvas>();
            tutorial.AddComponent<CTutorialControl>();
            Click(tutorial, "skip_tutorial", tutorial.GetComponent<CTutorialControl>().OffTutorial);

            var arrow = Ui("arrow").AddComponent<CTutorialArrow>();
            Picture(arrow.gameObject, "arrow_image", Blank("arrow"));
            Host.RegisterResource("TutorialArrow", arrow.gameObject);

            // The second hint is made first so the first can point to it through nextHint. It
            // needs 1 wood before starting and aims its arrow at the object named menu, the
            // InterfacePanel button.
            var second = Hint(tutorial, "hint_2", arrow);
            second.needToStart.AddResource(ResourceList.BaseResources[2], 1);
            second.TutorialArrowConfigs = new[] { new TutorialArrowConfig { tipObjectName = "menu" } };
            var first = Hint(tutorial, "hint_1", arrow);
            first.nextHint = second;
            // The first hint's arrow targets the castle directly.
            first.TutorialArrowConfigs = new[] { new TutorialArrowConfig { universalObject = castle } };
        }

        /// <summary>
        /// Adds a CTutorialHint named name under tutorial, sharing the arrow. Its picture uses a
        /// sprite named name, and the label name_text also shows name as its text.
        /// </summary>
        static CTutorialHint Hint(GameObject tutorial, string name, CTutorialArrow arrow)
        {
            var hint = Ui(name, tutorial).AddComponent<CTutorialHint>();
            hint.TutorialArrowPrefrab = arrow;
            Label(Picture(hint.gameObject, name + "_image", Blank(name)).gameObject, name + "_text", name);
            return hint;
        }
    }
}
