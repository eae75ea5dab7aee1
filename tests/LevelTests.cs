/*
 * Plays whole level scenes through the inherited Go, Do and Wait helpers and checks the screen
 * texts and the saved profile. The tests cover resource income and payment, pausing panels and
 * alarms, medal loss over time and on easy, the end-of-level result, objectives, dialog paging,
 * achievements, the inventory, tutorial hints, cheat keys and the owl. Start enters a scene and
 * clicks the dialog three times, and most tests begin with it. Profile values set or saved earlier
 * in a test carry into the scenes it opens later.
 */
using System.IO;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace game.Tests
{
    public class LevelTests : Play
    {
        static CLevelController Level => CLevelController.Instance;

        /// <summary>Входит в уровень и пролистывает его диалог</summary>
        static void Start(string scene = "level_1")
        {
            // Makes exactly three clicks, which closes level_1's opening dialog as the dialog test
            // shows. The 0.2 second wait lets the level timing get enabled.
            Go(scene);
            for (int i = 0; i < 3; i++)
                Do("click", "dialog_panel");
            Wait(0.2f);
        }

        /// <summary>
        /// GameObject.Find only returns active objects, so false also covers an object that exists
        /// but is inactive.
        /// </summary>
        static bool Shown(string name) => GameObject.Find(name) != null;
        static InteractableObject Object(string name) => GameObject.Find(name).GetComponent<InteractableObject>();
        /// <summary>
        /// A list with one count, taken as food, the first base resource, as the deficit check on
        /// BaseResources[0] shows.
        /// </summary>
        static ResourceList Food(int count) => new ResourceList(new[] { count });

        [Fact]
        public void ResourcesAreEarnedWithBonusesAndPaid()
        {
            Start();
            // The farm clicks before and after the bonus and percent buttons bring food to 60.
            Do("click", "farm");
            Do("click", "farm_bonus");
            Do("click", "farm_percent");
            Do("click", "farm");
            Assert.Equal("60", TextOf("food_count"));
            // Paying 100 food with only 60 fails and raises the farm's alarm. The deficit is 60 -
            // 100 = -40.
            Assert.False(Level.PayPrice(Food(100)));
            Assert.True(Object("farm").IsAlarm);
            Assert.Equal(-40, Level.GetResourcesDeficit(Food(100))[ResourceList.BaseResources[0]]);
            // Paying exactly what is held succeeds and leaves 0.
            Assert.True(Level.PayPrice(Food(60)));
            Assert.Equal("0", TextOf("food_count"));
            Do("click", "chest");
            // The chest adds an amount that varies, so only the total of the four counts is
            // checked: it must be one of 70 to 95 in steps of 5.
            Assert.Contains(new[] { "food_count", "metal_count", "wood_count", "stone_count" }.Sum(n => int.Parse(TextOf(n))), new[] { 70, 75, 80, 85, 90, 95 });
            // One income text must stand at (8, 0, 0).
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<CIncomeText>(), t => t.transform.position.Equals(new Vector3(8, 0, 0)));
            // Clicks the chest up to 60 more times until some stone has come.
            for (int i = 0; i < 60 && TextOf("stone_count") == "0"; i++)
                Do("click", "chest");
            Assert.NotEqual("0", TextOf("stone_count"));
            var stroke = Scenes.Blank("farmer_stroke");
            var hidden = new ResourceList();
            hidden.AddResource(stroke, 2);
            // Resources added as hidden are still counted in the inventory: adding 2 gives a count
            // of 2.
            Level.AddHiddenResources(hidden);
            Assert.Equal(2, Level.GetInventoryObjectCount(stroke));
        }

        [Fact]
        public void PanelsPauseAlarmAndMove()
        {
            Start();
            Do("click", "read_scroll");
            // Reading a scroll stops time at timeScale 0, and closing it brings back 1.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("The letters tell of a castle by the river.", TextOf("Text"));
            Do("click", "close_scroll");
            Assert.Equal(1, Time.timeScale);
            // ShowDanger at the bandit's PlacePos raises that object's alarm.
            Level.ShowDanger(Object("bandit").PlacePos);
            Assert.True(Object("bandit").IsAlarm);
            Do("click", "castle");
            // After the castle click, AlarmBuildingContainsHero for the worker raises the castle's
            // alarm.
            Level.AlarmBuildingContainsHero(E_PEOPLE_TYPE.E_WORKER);
            Assert.True(Object("castle").IsAlarm);
            Do("click", "to_map");
            Assert.Equal("Leave the level for the map?", TextOf("title"));
            // Confirming sets SceneManager's next_scene to MapScene.
            Do("click", "yes_button");
            Assert.Equal("MapScene", SceneManager.Instance.next_scene);
        }

        [Fact]
        public void MedalsAreLostInTurnButNotOnEasy()
        {
            Start();
            var timing = CLevelTiming.Instance;
            // With the timer set to 118, medal_3 is still shown one second later and gone by 2.5
            // seconds. This fits the gold time of 120 being passed in between.
            timing.ChangeCurentTimer(118);
            Wait(1);
            Assert.True(Shown("medal_3"));
            Wait(1.5f);
            Assert.False(Shown("medal_3"));
            // Set to 79, the timer loses medal_2 within 1.5 seconds, which leaves medal 1.
            timing.ChangeCurentTimer(79);
            Wait(1.5f);
            Assert.False(Shown("medal_2"));
            Assert.Equal(1, timing.medal);
            // The difficulty is saved to the profile, so the next Start opens the level on easy.
            ProfileManager.SetString("Difficulty", "EASY");
            ProfileManager.SaveProfile();
            Start();
            // On easy, even a timer of 500 keeps all 3 medals, and bg_top_no_timer is shown.
            CLevelTiming.Instance.ChangeCurentTimer(500);
            Wait(1);
            Assert.Equal(3, CLevelTiming.Instance.medal);
            Assert.False(Shown("medal_1"));
            Assert.True(Shown("bg_top_no_timer"));
            // setFreezePause is a coroutine, so it runs only when started on a MonoBehaviour.
            // After its 3 seconds, the snow animator's isWorking bool is false.
            CLevelTiming.Instance.StartCoroutine(CLevelTiming.Instance.setFreezePause(3));
            Wait(3);
            Assert.False(CLevelTiming.Instance.snowParticle.GetBool("isWorking"));
        }

        [Fact]
        public void CompletedLevelShowsResultAndSavesMedal()
        {
            // The owl and a level 1 medal of 1 are set before the level starts. The saved medal
            // must later rise to 2.
            ProfileManager.SetProperty("Owl (1)", 1);
            ProfileManager.SetProperty("level1_medal", 1);
            Start();
            // 121 seconds is past the gold time of 120, so the result shows star_2 but not star_3.
            CLevelTiming.Instance.ChangeCurentTimer(121);
            Wait(0.2f);
            Level.SetLevelComplete();
            Assert.False(Object("castle").GetComponent<Collider2D>().enabled);
            Assert.Equal("The castle stands!", TextOf("right_panel_text"));
            Do("click", "dialog_panel");
            Wait(6);
            Assert.Equal("Level 1: The Old Mill", TextOf("result_title"));
            // The time is shown as minutes:seconds, so 124 seconds reads 2:04.
            Assert.Equal("Time: 2:04", TextOf("result_time"));
            Assert.True(Shown("star_2"));
            Assert.False(Shown("star_3"));
            // The saved medal rises from the preset 1 to 2. With the owl preset to 1, OwlPaper's
            // animator is enabled.
            Assert.Equal(2, ProfileManager.GetLevelMedal(1));
            Assert.True(GameObject.Find("OwlPaper").GetComponent<Animator>().enabled);
            Do("click", "Restart");
            Assert.Equal("Level1", SceneManager.Instance.next_scene);
        }

        [Fact]
        public void ObjectivesTickAndCompleteTheLevel()
        {
            Start();
            // Object names count the objectives from 1: objectives[1] needs a count of 1, and one
            // castle click ticks objective_2.
            Assert.Equal(1, CLevelConfig.Instance.objectives[1].need_count);
            Do("click", "castle");
            Assert.True(Shown("objective_2/tick"));
            Do("click", "pick_letter");
            Do("click", "pick_letter");
            // Letters need three picks, so the tick appears only with the third. With both
            // objectives met, the level ends with the castle line.
            Assert.False(Shown("objective_1/tick"));
            Do("click", "pick_letter");
            Assert.True(Shown("objective_1/tick"));
            Assert.Equal("The castle stands!", TextOf("right_panel_text"));
        }

        [Fact]
        public void DialogShowsLongLineInPartsThenResumes()
        {
            Go("level_1");
            // Straight after Go, the open dialog has stopped time and disabled the level timing.
            Assert.Equal(0, Time.timeScale);
            Assert.False(CLevelTiming.Instance.enabled);
            // The first line is shown in two parts: the first part ends at valley; and the next
            // click shows the part ending in read each one.
            Assert.EndsWith("valley;", TextOf("right_panel_text"));
            Do("click", "dialog_panel");
            Assert.EndsWith("read each one.", TextOf("right_panel_text"));
            Do("click", "dialog_panel");
            // The third page is spoken on the left panel with the worker's portrait.
            Assert.Equal("Then let us start with the wood.", TextOf("left_panel_text"));
            Assert.Equal("worker_portrait", GameObject.Find("pers").GetComponent<Image>().sprite.name);
            Do("click", "dialog_panel");
            Assert.False(Shown("dialog_panel"));
            // Closing the last page makes the start panel current and sets timeScale back to 1.
            // The timing is enabled after the 0.2 second wait.
            Assert.True(GameObject.Find("InterfacePanel").GetComponent<StartPanel>().IsCurrent);
            Assert.Equal(1, Time.timeScale);
            Wait(0.2f);
            Assert.True(CLevelTiming.Instance.enabled);
            string word = new string('a', 200), strings = Path.Combine(Application.streamingAssetsPath, "strings_kr.xml");
            // A 200 letter line is written to the Korean strings file and the build language set
            // to KOR. The new TextReplaceController is added before the file is deleted, so the
            // test expects the text to be read while the file exists.
            File.WriteAllText(strings, "<strings><string key=\"level_dialog_1\">" + word + "</string></strings>");
            Resources.Load<GameControllerConfig>("GameControllerConfig").BuildLanguage = BUILD_LANG.KOR;
            new GameObject("texts").AddComponent<TextReplaceController>();
            File.Delete(strings);
            Go("level_1");
            // The long line is cut at 150 characters with ... added. The next click shows the
            // other 50.
            Assert.Equal(word.Substring(0, 150) + "...", TextOf("right_panel_text"));
            Do("click", "dialog_panel");
            Assert.Equal(word.Substring(150), TextOf("right_panel_text"));
        }

        [Fact]
        public void AchievementsPopUpAndAreSavedAtTheEnd()
        {
            Start();
            Do("click", "pick_letter");
            // After 16 seconds the Postman popup for the letter is shown and ach_letter is saved
            // as 1. ach_food stays 0.
            Wait(16);
            Assert.Equal("Postman", TextOf("achievment_name"));
            Assert.Equal(1, ProfileManager.GetProperty("ach_letter"));
            Assert.Equal(0, ProfileManager.GetProperty("ach_food"));
            Level.SetLevelComplete();
            Do("click", "dialog_panel");
            Wait(4);
            // The food progress of 30 is found in the profile only after the level has been
            // completed.
            Assert.Equal(30, ProfileManager.GetProperty("ach_food"));
        }

        [Fact]
        public void InventoryFillsSlots()
        {
            Start();
            Do("click", "pick_letter");
            Do("click", "pick_letter");
            // A key resource is added directly. The slots fill in order: two letters in slot 0,
            // the key in slot 1, and no slot 2 is shown.
            var key = new ResourceList();
            key.AddResource(Scenes.Blank("key_res"), 1);
            Level.AddResource(key);
            Assert.Equal("letter_res", GameObject.Find("slot_0_icon").GetComponent<Image>().sprite.name);
            Assert.Equal("2", TextOf("slot_0_count"));
            Assert.Equal("1", TextOf("slot_1_count"));
            Assert.False(Shown("slot_2"));
        }

        [Fact]
        public void TutorialHintsFollowTheirArrowsAndTurnOff()
        {
            Start();
            Assert.True(Shown("hint_1_image"));
            // One tutorial arrow must stand exactly at the castle's position.
            Assert.Contains(Object("castle").transform.position, UnityEngine.Object.FindObjectsOfType<CTutorialArrow>().Select(a => a.transform.position));
            Assert.False(Shown("hint_2_image"));
            Do("click", "castle");
            Wait(0.2f);
            Assert.False(Shown("hint_1_image"));
            Assert.True(Shown("hint_2_image"));
            Do("click", "skip_tutorial");
            Assert.False(Shown("hint_2_image"));
            // Skipping writes common.isShowHint=0 to profile.txt in the persistent data path.
            Assert.Contains("common.isShowHint=0", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "profile.txt")));
            Start();
            Do("click", "castle");
            // Transform.Find also finds inactive children, unlike GameObject.Find, so hint 2 can
            // be checked as present but not active.
            Assert.False(GameObject.Find("Tutorial").transform.Find("hint_2/hint_2_image").gameObject.activeSelf);
        }

        [Fact]
        public void CheatsWorkInTownOrWithTheFlag()
        {
            Start();
            // food_count reads 30 after Alpha1 in level_1.
            Do("key", "Alpha1");
            Assert.Equal("30", TextOf("food_count"));
            Start("Town");
            ProfileManager.SetProperty("level1_medal", 3);
            // In Town, Alpha1 and Alpha5 bring food to 80 and slot 0's count to 50.
            Do("key", "Alpha1");
            Do("key", "Alpha5");
            Assert.Equal("80", TextOf("food_count"));
            Assert.Equal("50", TextOf("slot_0_count"));
            // KeypadPlus sets timeScale to 2, C clears level 1's medal from the preset 3 to 0, and
            // KeypadEnter completes the level.
            Do("key", "KeypadPlus");
            Assert.Equal(2, Time.timeScale);
            Do("key", "C");
            Assert.Equal(0, ProfileManager.GetLevelMedal(1));
            Do("key", "KeypadEnter");
            Assert.Equal("The castle stands!", TextOf("right_panel_text"));
            // With the build type set to GAMEPLAY_CHEATS, the cheat keys also work back in
            // level_1: Alpha3 gives 90 wood.
            Resources.Load<GameControllerConfig>("GameControllerConfig")._buildsType = BUILDS_TYPE.GAMEPLAY_CHEATS;
            Start();
            Do("key", "Alpha3");
            Assert.Equal("90", TextOf("wood_count"));
        }

        [Fact]
        public void OwlIsSavedAndTakenLater()
        {
            Go("level_1");
            // Clicking the owl while the dialog is still open saves nothing.
            Do("click", "owl");
            Assert.Equal(0, ProfileManager.GetProperty("Owl (1)"));
            Start();
            // After the dialog, the owl shows first_text and saves Owl (1) as 1. new_puzzle_panel
            // is not shown 5 seconds later.
            Do("click", "owl");
            Assert.True(Shown("first_text"));
            Assert.Equal(1, ProfileManager.GetProperty("Owl (1)"));
            Wait(5);
            Assert.False(Shown("new_puzzle_panel"));
            // An owl in level_2 shows puzzle_text instead of first_text. Back in level_1, the owl
            // taken earlier is no longer shown.
            Start("level_2");
            Do("click", "owl");
            Assert.True(Shown("puzzle_text"));
            Assert.False(Shown("first_text"));
            Start();
            Assert.False(Shown("owl"));
        }
    }
}
