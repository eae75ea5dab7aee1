/*
 * Checks single game components one at a time: skill effects on prices, income and speeds, time
 * bars and their mask, the timer action's play, pause, reset and stop, the teleport, the image
 * holder, gold times, object stages, language file and logo names, and the walkthrough text. Scene
 * tests open level_1 with the inherited Go helper, click named objects with Do and let play run
 * with Wait. PlayLevel first clears the opening dialog so the level can be used. The stage,
 * language and walkthrough tests build or call their objects directly, without a scene.
 */
using System;
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace game.Tests
{
    public class ComponentTests : Play
    {
        /// <summary>
        /// Clicks dialog_panel for as long as GameObject.Find still returns it. The loop ends on
        /// the first check where the panel is no longer found, so the number of clicks follows the
        /// level's dialog.
        /// </summary>
        static void PlayLevel()
        {
            Go("level_1");
            while (GameObject.Find("dialog_panel"))
                Do("click", "dialog_panel");
        }

        /// <summary>
        /// Sprite name of the Image on the object named flag, used to read which frame the timer
        /// and image holder show. A missing object, Image or sprite ends in a
        /// NullReferenceException.
        /// </summary>
        static string Flag => GameObject.Find("flag").GetComponent<Image>().sprite.name;

        [Fact]
        public void EverySkillHasItsEffect()
        {
            Go("level_1");
            // Clicks the button named after each SkillType value, so every skill is taken before
            // its effect is checked.
            foreach (SkillType skill in Enum.GetValues(typeof(SkillType)))
                Do("click", skill.ToString());
            var res = ResourceList.BaseResources;
            var castle = GameObject.Find("castle");
            // res[2] and res[3] index the base resource list. 14 and 7 are the castle costs
            // expected once all the skills are taken.
            Assert.Equal(14, castle.GetComponent<StateController>().States[0].Price.Resources[res[2]]);
            Assert.Equal(7, castle.GetComponent<MultipleStateChoice>().Cases[0].Price.Resources[res[3]]);
            // With the skills taken, an income of 100 of each base resource comes back as 110, so
            // ten percent is added.
            foreach (var r in res)
                Assert.Equal(110, CLevelController.Instance.UseAllIncomeResourcesBonus(r, 100));
            // The third argument is a precision, so both speeds are compared to 1.2 at 4 decimal
            // places.
            Assert.Equal(1.2f, UnityEngine.Object.FindObjectOfType<Train>().speed, 4);
            Assert.Equal(1.2f, CUnitController.Instance.GetHero(E_PEOPLE_TYPE.E_WORKER).speed, 4);
            Assert.Equal(-15f, CLevelTiming.Instance.externalChangedTime);
        }

        [Fact]
        public void TimeBarsFillAndHide()
        {
            PlayLevel();
            var root = GameObject.Find("timer_action").transform;
            var bar = root.Find("time_bar").gameObject;
            var mask = root.Find("mask_time_bar").GetComponent<CMaskTimeBar>();
            Assert.False(bar.activeSelf);
            bar.GetComponent<CTimeBar>().StartFilling(2);
            Wait(1);
            Assert.True(bar.activeSelf);
            Assert.InRange(bar.GetComponent<SpriteRenderer>().size.x, 0.9f, 1.1f);
            // After 2.1 seconds in all, the two second fill is over and the bar has deactivated
            // itself.
            Wait(1.1f);
            Assert.False(bar.activeSelf);
            // SetFilling also sets the width of an inactive bar: 0.25 of the full width 2 gives
            // 0.5.
            bar.GetComponent<CTimeBar>().SetFilling(0.25f);
            Assert.Equal(0.5f, bar.GetComponent<SpriteRenderer>().size.x);
            // The mask's alphaCutoff takes the fill value, and a fill of 1 deactivates the mask
            // object.
            mask.SetFilling(0.5f);
            Assert.Equal(0.5f, mask.GetComponent<SpriteMask>().alphaCutoff);
            Assert.True(mask.gameObject.activeSelf);
            mask.SetFilling(1);
            Assert.False(mask.gameObject.activeSelf);
        }

        [Fact]
        public void TimerActionCountsPausesResetsAndStops()
        {
            PlayLevel();
            var timer = GameObject.Find("timer_action").GetComponent<TimerAction>();
            // The SpriteRenderer of the second child of main_image. It must be on after a reset
            // and off once a count has ended.
            var mark = timer.transform.Find("main_image").GetChild(1).GetComponent<SpriteRenderer>();
            int counts = 0;
            // Tallies each AfterCount invocation, so the pause after a count and the stop can be
            // counted.
            timer.AfterCount.AddListener(() => counts++);
            Do("click", "timer_play");
            // After 1.6 seconds of play, the flag has moved on from flag_1 to flag_2 and the time
            // bar is shown.
            Wait(1.6f);
            Assert.Equal("flag_2", Flag);
            Assert.True(timer.transform.Find("time_bar").gameObject.activeSelf);
            Do("click", "timer_pause");
            Wait(2);
            // A reset made while paused puts the flag back to flag_1 and turns the mark on.
            Do("click", "timer_reset");
            Assert.Equal("flag_1", Flag);
            Assert.True(mark.enabled);
            Do("click", "timer_play");
            // A whole count from the reset ends within 3.1 seconds. IsPauseAfterCount is left as
            // it is here, and the timer pauses itself after that single count.
            Wait(3.1f);
            Assert.Equal(1, counts);
            Assert.False(mark.enabled);
            Assert.True(timer.IsPause);
            // With the pause after each count turned off, 6.1 more seconds give two further
            // counts: 1 + 2 = 3.
            timer.IsPauseAfterCount = false;
            Do("click", "timer_play");
            Wait(6.1f);
            Assert.Equal(3, counts);
            // After a stop, another 3.1 seconds add no count.
            Do("click", "timer_stop");
            Wait(3.1f);
            Assert.Equal(3, counts);
        }

        [Fact]
        public void TeleportHidesAndBringsBackTheWorker()
        {
            PlayLevel();
            var image = GameObject.Find("worker/image");
            var hero = CUnitController.Instance.GetHero(E_PEOPLE_TYPE.E_WORKER);
            Do("click", "teleport_away");
            // The teleport takes effect between 3.3 and 3.7 seconds after the click. The image is
            // still shown at 3.3, and by 3.7 both the image and the hero are hidden.
            Wait(3.3f);
            Assert.True(image.activeSelf);
            Wait(0.4f);
            Assert.False(image.activeSelf || hero.IsVisible);
            Do("click", "teleport_in");
            Wait(3.3f);
            Assert.False(image.activeSelf);
            Wait(0.4f);
            Assert.True(image.activeSelf && hero.IsVisible);
            // teleport_away_now hides the worker at once, without any Wait.
            Do("click", "teleport_away_now");
            Assert.False(image.activeSelf || hero.IsVisible);
        }

        [Fact]
        public void ImageHolderSwitchesItsAndTheChildSprites()
        {
            PlayLevel();
            // Three flag_next clicks end on flag_3, and the flag_shadow image switches along with
            // them to shadow_3.
            foreach (var button in new[] { "flag_next", "flag_next", "flag_next" })
                Do("click", button);
            Assert.Equal("flag_3", Flag);
            Assert.Equal("shadow_3", GameObject.Find("flag_shadow").GetComponent<Image>().sprite.name);
            // Traced from flag_3: previous gives flag_2, the first cyclic step gives flag_3, and
            // the second wraps to flag_1.
            foreach (var button in new[] { "flag_previous", "flag_cyclic", "flag_cyclic" })
                Do("click", button);
            Assert.Equal("flag_1", Flag);
            // With flag_auto clicked, the frame advances once within each 1.6 second wait.
            Do("click", "flag_auto");
            Wait(1.6f);
            Assert.Equal("flag_2", Flag);
            Wait(1.6f);
            Assert.Equal("flag_3", Flag);
            Do("click", "flag_first");
            Assert.Equal("shadow_1", GameObject.Find("flag_shadow").GetComponent<Image>().sprite.name);
            // The random pick is only checked for being one of the three frames.
            Do("click", "flag_random");
            Assert.Contains(Flag, new[] { "flag_1", "flag_2", "flag_3" });
            // A CImageHolder added to a bare object is gone after 0.1 seconds. Assert.False uses
            // Unity's bool conversion, which is false for a destroyed object.
            var empty = new GameObject("empty").AddComponent<CImageHolder>();
            Wait(0.1f);
            Assert.False(empty);
        }

        [Fact]
        public void GoldTimeByLevelGroupAndDifficulty()
        {
            Go("level_1");
            // The open level_1 has a gold time of 120 seconds.
            Assert.Equal(120f, CLevelConfig.Gold_time);
            var config = CLevelsConfig.Instance;
            // Gold times are looked up by level number and difficulty. Levels 1, 101 and 1001 give
            // the values listed, and level 4 on NORMAL gives 0.
            Assert.Equal(new[] { 90f, 100f, 80f, 200f, 150f, 0f }, new[]
            {
                config.GetGoldTime(1, DIFFICULTY_NAMES.HARD), config.GetGoldTime(101, DIFFICULTY_NAMES.EASY),
                config.GetGoldTime(101, DIFFICULTY_NAMES.HARD), config.GetGoldTime(1001, DIFFICULTY_NAMES.NORMAL),
                config.GetGoldTime(1001, DIFFICULTY_NAMES.HARD), config.GetGoldTime(4, DIFFICULTY_NAMES.NORMAL)
            });
        }

        [Fact]
        public void ObjectStagesByNameAndIndex()
        {
            var config = new CObjectConfig { stages = new List<Stage> { new Stage { StageName = "field" }, new Stage { StageName = "built" } } };
            // A new config returns the first stage before any stage is set.
            Assert.Equal("field", config.GetCurrentStage().StageName);
            Assert.Same(config.stages[1], config.GetStageByName("built"));
            config.SetStageByName("built");
            // An unknown stage name leaves the current stage as it was, here built.
            config.SetStageByName("ruins");
            Assert.Equal("built", config.GetCurrentStage().StageName);
            // A current_stage of 0 returns no stage. The default of the new config gave the first
            // stage, so 0 is not the first stage's index here.
            config.current_stage = 0;
            Assert.Null(config.GetCurrentStage());
        }

        [Fact]
        public void LanguageFilesAndLogoNames()
        {
            Assert.Equal("Goals:", TextReplaceController.GetTextByKey("Goals"));
            // Assert.Equal compares the dictionary's values in order, so the map's enumeration
            // order is part of what is checked.
            Assert.Equal(new[] { "strings_en.xml", "strings_ru.xml", "strings_de.xml", "strings_kr.xml" }, GameControllerConfig.LangToDictionaryFileMap.Values);
            Assert.Equal("logo_ENG.png", GameControllerConfig.GetLogoFileNameByLang(BUILD_LANG.ENG, false));
            // The second argument selects the CE logo variant. KOR with it set gives
            // logo_CE_ENG.png rather than a name of its own.
            Assert.Equal("logo_CE_RUS.png", GameControllerConfig.GetLogoFileNameByLang(BUILD_LANG.RUS, true));
            Assert.Equal("logo_DCH.png", GameControllerConfig.GetLogoFileNameByLang(BUILD_LANG.DCH, false));
            Assert.Equal("logo_CE_ENG.png", GameControllerConfig.GetLogoFileNameByLang(BUILD_LANG.KOR, true));
        }

        [Fact]
        public void WalkthroughTextIsBuiltOnce()
        {
            var item = ScriptableObject.CreateInstance<WalkthroughItem>();
            item.LevelNumber = 1;
            item.LevelObjectives = new List<string> { "objective_letters|3", "objective_castle|1" };
            var text = item.GetWalkthroughText();
            // Newlines are turned into | so the expected text fits on one line. An objective like
            // objective_letters|3 becomes a goal line with its count of 3.
            Assert.Equal("Level 1: The Old Mill||Goals:| - Collect 3 letters| - Build 1 castle||Walkthrough of level 1|"
                + "Build the castle with 20 wood.|Collect three letters.|", text.Replace(Environment.NewLine, "|"));
            // The text is built once and kept. After LevelNumber changes, the very same string
            // instance is returned.
            item.LevelNumber = 2;
            Assert.Same(text, item.GetWalkthroughText());
        }
    }
}
