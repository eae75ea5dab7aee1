/*
 * Follows the game from the logo scene onward: logos fading and being skipped, the main menu Play
 * and Quit buttons, cartoons returning to a saved scene, the loading screen, the saved screen
 * mode, the small-display warning and the music panel. Timings are checked in pairs of waits that
 * fall on either side of a change. Host supplies the display size and records quit requests, and
 * the profile file is read from the folder the base class makes for each test.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace game.Tests
{
    public class StartupTests : Play
    {
        static Image Img(string name) => GameObject.Find(name).GetComponent<Image>();

        [Fact]
        public void LogosFadeSkipOnlySkippableThenMainMenu()
        {
            // One Image is kept for every logo, so a later logo only changes its sprite and its
            // alpha.
            var logo = Img("logo_image");
            Wait(1);
            Assert.Equal(new Vector2(200, 100), GameObject.Find("studio_logo").GetComponent<RectTransform>().sizeDelta);
            // One second into a two-second fade, alpha is about half.
            Assert.InRange(logo.color.a, 0.3f, 0.7f);
            Wait(1);
            Assert.True(logo.color.a >= 1);
            // Space skips the first logo but not the publisher logo, so the second press leaves
            // its sprite in place.
            Do("key", "Space");
            Assert.Equal("publisher", logo.sprite.name);
            Wait(1);
            Do("key", "Space");
            Assert.Equal("publisher", logo.sprite.name);
            Wait(1.8f);
            // The publisher logo ends between 2.8 and 3.1 seconds after it appears.
            Assert.Equal("LogoScene", Scene);
            Wait(0.3f);
            Assert.Equal("MainMenuScene", Scene);
        }

        [Fact]
        public void PlayShowsFirstCartoonOnceThenMapAndQuitEnds()
        {
            Go("MainMenuScene");
            Do("click", "Play");
            Wait(3);
            Assert.Equal("cartoon_1", Scene);
            // The first Play saves MapScene as the scene to open after the cartoon and sets
            // Map_first_start, so the second Play goes straight to the map.
            Assert.Equal("MapScene", ProfileManager.GetString("AfterCartooneScene", ""));
            Assert.Equal(1, ProfileManager.GetProperty("Map_first_start"));
            Go("MainMenuScene");
            Do("click", "Play");
            Wait(3);
            Assert.Equal("MapScene", Scene);
            Go("MainMenuScene");
            Do("click", "Quit");
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void CartoonGoesToSavedSceneAtItsEndOrOnKey()
        {
            Go("cartoon_1");
            // With the 0.1 s wait inside Go, the cartoon ends between 9.9 and 10.3 seconds.
            Wait(9.8f);
            Assert.Equal("cartoon_1", Scene);
            Wait(0.4f);
            Assert.Equal("MapScene", Scene);
            // The cartoon reads the saved scene when it ends, so setting it before cartoon_2 sends
            // Space to Town.
            ProfileManager.SetString("AfterCartooneScene", "Town");
            Go("cartoon_2");
            Do("key", "Space");
            Wait(0.2f);
            Assert.Equal("Town", Scene);
        }

        [Fact]
        public void LoadingShowsLevelInfoOnlyForLevelFillsAndGoes()
        {
            Go("MainMenuScene");
            // MoveToScene, unlike MoveToSceneFast, shows the loading canvas; its level info stays
            // hidden for the map.
            SceneManager.Instance.MoveToScene("MapScene");
            Wait(0.15f);
            Assert.Equal("MapScene", Scene);
            Assert.False(GameObject.Find("LoadingCanvas").transform.Find("info").gameObject.activeSelf);
            Wait(1);
            Do("click", "level_1");
            Wait(0.15f);
            var loading = UnityEngine.Object.FindObjectOfType<CLoadingScene>();
            Assert.Equal("Level1", Scene);
            Assert.Equal("Level 1: The Old Mill", loading.Name.text);
            Assert.Equal("\"The mill turns when the river runs.\"", loading.QuoteText.text);
            Wait(1);
            // Once Unity destroys the loading scene object, it converts to false, but its fields
            // can still be read, so the final fill amount is checked after.
            Assert.False(loading);
            Assert.InRange(loading.progress.fillAmount, 0.96f, 1f);
        }

        [Fact]
        public void ScreenFollowsSavedModeAndSavesToggle()
        {
            // The saved value applies within the next frames: 0 gives a 1440×810 window.
            ProfileManager.SetString("FullScreen", "0");
            Wait(0.2f);
            Assert.Equal((1440, 810, false), (Screen.width, Screen.height, Screen.fullScreen));
            Do("fullscreen");
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
            // Each toggle writes FullScreen to profile.txt at once, as a key=value line.
            Assert.Contains("FullScreen=1", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "profile.txt")));
            Do("fullscreen");
            Assert.Equal((1440, 810, false), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.Equal("0", ProfileManager.GetString("FullScreen", ""));
        }

        [Fact]
        public void SmallDisplayWarnsAndStaysFullScreen()
        {
            // Display too small for the window size: the game stays full screen and only shows the
            // warning once a toggle is tried.
            Host.Display = new Resolution { width = 1024, height = 600 };
            Wait(0.2f);
            Assert.Null(GameObject.Find("ErrorScreenSizeMessagePanel(Clone)"));
            Do("fullscreen");
            Wait(0.1f);
            Assert.Contains("The screen is too small for a window.", Texts);
            Assert.Equal((1024, 600, true), (Screen.width, Screen.height, Screen.fullScreen));
        }

        [Fact]
        public void MusicPanelPlaysOneTrackCopiesItAndResumesSceneMusic()
        {
            var home = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
            // Points HOME at a new folder so the copied track can be found under
            // Documents/Game_OST.
            Environment.SetEnvironmentVariable("HOME", home);
            Go("MainMenuScene");
            Do("click", "Music");
            var source = UnityEngine.Object.FindObjectOfType<AudioSource>();
            Do("click", "track_0");
            Assert.Equal(("Main_Theme", true, "stop"), (source.clip.name, source.isPlaying, Img("track_0").sprite.name));
            Do("click", "track_1");
            // The playing track shows the stop sprite, and starting another one returns the first
            // to play.
            Assert.Equal(("Map_Theme", "play", "stop"), (source.clip.name, Img("track_0").sprite.name, Img("track_1").sprite.name));
            Do("click", "Main_Theme");
            Assert.True(File.Exists(Path.Combine(home, "Documents", "Game_OST", "Main_Theme.mp3")));
            Do("click", "close_music");
            // Closing the panel plays the scene clip main_theme again, a different clip from the
            // panel's Main_Theme.
            Assert.Equal(("main_theme", true), (source.clip.name, source.isPlaying));
        }
    }
}
