/*
 * Drives the map scene on a new profile for each test, setting profile properties, and sometimes
 * the build type, before each load so the scene reads them when it opens. Each test then checks
 * star sprites, which buttons can be clicked, pointer and scroll positions, hover bubbles, awards
 * and which scene a click leads to. A property set after a load is not expected to change the
 * scene until the next Go.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace game.Tests
{
    public class MapTests : Play
    {
        /// <summary>
        /// These helpers call GetComponent on the result of GameObject.Find, so a name that is not
        /// in the scene fails with an exception rather than an assertion.
        /// </summary>
        static Button ButtonOf(string name) => GameObject.Find(name).GetComponent<Button>();
        static string SpriteOf(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;
        static Vector3 At(string name) => GameObject.Find(name).transform.position;

        [Fact]
        public void LevelsOpenByMedalsWithPointerScrollBubbleAndFirstDialog()
        {
            ProfileManager.SetProperty("level1_medal", 3);
            Go("MapScene");
            // A gold medal (3) on level 1 makes level 2 the next level to play, so it shows the
            // new star, and level 3 stays closed.
            Assert.Equal(new[] { "star_gold", "star_new", "star_closed" }, new[] { "level_1", "level_2", "level_3" }.Select(SpriteOf));
            Assert.False(ButtonOf("level_3").interactable || ButtonOf("cartoon_2").interactable);
            Assert.True(ButtonOf("Town").interactable && ButtonOf("cartoon_1").interactable);
            // Each pointer sits on the first level of its row that has no medal yet: level 2 among
            // the standard levels and level 101 among the extra levels.
            Assert.Equal(At("level_2"), At("StandartLevels/pointer"));
            Assert.Equal(At("level_101"), At("ExtraLevels/pointer"));
            Assert.Equal(new Vector3(-6, 0, 0), At("Move"));
            Assert.StartsWith("Welcome", TextOf("right_panel_text"));

            var config = Resources.Load<GameControllerConfig>("GameControllerConfig");
            // Changes the loaded config asset itself, so the next Go sees the MAP_CHEATS build:
            // every button opens and the welcome text is empty.
            config._buildsType = BUILDS_TYPE.MAP_CHEATS;
            Go("MapScene");
            Assert.True(ButtonOf("level_3").interactable && ButtonOf("cartoon_2").interactable);
            Assert.Equal("", TextOf("right_panel_text"));
            Assert.NotNull(GameObject.Find("collection_blocker"));

            // Both the COLLECTOR build and a medal on level 3 apply on the next load; together
            // they remove the blocker, show the bubble and move the map.
            config._buildsType = BUILDS_TYPE.COLLECTOR;
            ProfileManager.SetProperty("level3_medal", 1);
            Go("MapScene");
            Assert.Null(GameObject.Find("collection_blocker"));
            Assert.NotNull(GameObject.Find("collection_bubble"));
            Assert.Equal(new Vector3(-3, -10, 0), At("Move"));
        }

        [Fact]
        public void MapRaisesAchievementsByWhatIsNew()
        {
            // Gold on levels 1, 2 and 101, one owl and ach_stars at 1 before the load should raise
            // ach_stars to 2 and set the new achievement counters to 1.
            foreach (var level in new[] { 1, 2, 101 })
                ProfileManager.SetProperty("level" + level + "_medal", 3);
            ProfileManager.SetProperty("Owl (1)", 1);
            ProfileManager.SetProperty("ach_stars", 1);
            Go("MapScene");
            var names = new[] { "ach_stars_1", "ach_stars", "ach_owl", "ach_tir" };
            Assert.Equal(new[] { 1, 2, 1, 1 }, names.Select(ProfileManager.GetProperty));
            Assert.Equal(new[] { true, false, true, true }, new[] { "ach_stars_1_0", "ach_stars_1", "ach_owl_0", "ach_tir_0" }
                .Select(key => CInGameAwards.Achievments.Find(a => a.Key == key).isComplete));
            // Reads the popup text once a second for 16 seconds, dropping empty and repeated
            // texts, so the popups are compared in the order they first appear.
            var shown = Enumerable.Range(0, 16).Select(i => { Wait(1); return TextOf("achievment_name"); }).Where(t => t != "").Distinct();
            Assert.Equal(new[] { "First gold", "Owl finder", "Explorer" }, shown);
            Go("Town");
            Do("key", "KeypadEnter");
            Wait(0.1f);
            // A GameObject converts to false once it is missing, so this clicks until no dialog
            // panel is left.
            while (GameObject.Find("dialog_panel"))
                Do("click", "dialog_panel");
            Wait(4);
            Assert.NotNull(GameObject.Find("level_result_panel"));
            // Finishing the Town scene is not expected to raise ach_stars beyond the value the map
            // gave it.
            Assert.Equal(2, ProfileManager.GetProperty("ach_stars"));
        }

        [Fact]
        public void BubblesNameLevelsAndButtonsLeadToTheirScenes()
        {
            Go("MapScene");
            Do("hover", "level_2");
            // A level with no medal before it shows which level opens it.
            Assert.Equal("Opens after Level 1", TextOf("bubble_text"));
            Do("leave", "level_2");
            Assert.Null(GameObject.Find("bubble"));
            Do("hover", "level_1");
            Assert.Equal("1", TextOf("bubble_text"));
            Do("hover", "cartoon_1");
            Assert.Equal("Cartoon 1", TextOf("bubble_text"));
            Do("click", "help");
            Assert.Equal("Choose a level on the map", TextOf("bubble_text"));
            Do("click", "gold_star_buble");
            Assert.Null(GameObject.Find("gold_star_buble"));

            Do("click", "level_2");
            Do("click", "play");
            Wait(1);
            Do("key", "Space");
            Wait(1);
            // After Play and Space, the active scene is Level1.
            Assert.Equal("Level1", Scene);

            Go("MapScene");
            Do("click", "cartoon_1");
            Wait(1);
            Assert.Equal("cartoon_1", Scene);
            Do("key", "Space");
            Wait(2);
            Assert.Equal("MapScene", Scene);
            // The back button loads MainMenuScene at once, with no wait.
            Do("click", "back");
            Assert.Equal("MainMenuScene", Scene);
            Go("MapScene");
            Do("click", "quit");
            // Quit only sets a flag on Host, so the test process keeps running.
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void AwardsShowTheirMedalAndTipOnHover()
        {
            ProfileManager.SetProperty("level1_medal", 3);
            ProfileManager.SetProperty("ach_owl", 10);
            Go("MapScene");
            Do("click", "awards");
            // Ten owls give the gold owl icon, one gold star gives the bronze stars icon, and the
            // letter award keeps its plain icon.
            Assert.Equal(new[] { "ach|stars_bronze", "ach|owl_gold", "ach|letter_icon" },
                new[] { "ach|stars", "ach|owl", "ach|letter" }.Select(a => SpriteOf(a + "/icon")));
            Do("hover", "ach|owl");
            Assert.Equal(new[] { "Owl finder", "Find the owls", "All medals won" }, new[] { "header", "content", "result" }.Select(t => TextOf("award_" + t)));
            // The award bubble is shown or hidden by its depth: z is 0 while hovered and -1000
            // after the pointer leaves.
            Assert.Equal(0, At("award_bubble").z);
            Do("leave", "ach|owl");
            Assert.Equal(-1000, At("award_bubble").z);
        }
    }
}
