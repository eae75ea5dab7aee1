/*
 * Builds the logo, main menu, loading and cartoon scenes. Logo, the first scene loaded, is the
 * only builder here that creates GameManager with the game's scene, text, sound, award and
 * level-time components, and it also builds the registered small-screen warning panel. MainMenu
 * adds play and quit buttons and a hidden music panel with one play picture and one save button
 * per track. Loading and Cartoon each build a single canvas for their scene controller.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public static partial class Scenes
    {
        static void Logo()
        {
            var manager = new GameObject("GameManager");
            // This is the SceneManager visible from namespace game, not
            // UnityEngine.SceneManagement.SceneManager, which this file does not import.
            manager.AddComponent<SceneManager>();
            manager.AddComponent<TextReplaceController>();
            manager.AddComponent<SoundManager>().config = ScriptableObject.CreateInstance<SoundManagerConfig>();
            manager.GetComponent<SoundManager>().config.MainMenu = new AudioClip { name = "main_theme" };
            var holder = manager.AddComponent<CAwardLevelsHolder>();
            foreach (var award in new[] { "ach_stars_1", "ach_stars", "ach_owl", "ach_tir", "ach_letter", "ach_wood" })
                holder.Awards.Add(new AwardLevels { ShortName = award, Image = Blank(award), Levels = new List<int> { 1, 3, 10 } });
            var levels = manager.AddComponent<CLevelsConfig>();
            // The normal and hard lists have matching lengths: four entries for standard levels,
            // and two, starting with 0, for extra and collector levels.
            levels.LevelsGoldTime = new List<float> { 300, 120, 150, 180 };
            levels.ExtraLevelsGoldTime = new List<float> { 0, 100 };
            levels.CollectorGoldTime = new List<float> { 0, 200 };
            levels.HardLevelsGoldTime = new List<float> { 200, 90, 110, 130 };
            levels.HardExtraLevelsGoldTime = new List<float> { 0, 80 };
            levels.HardCollectorGoldTime = new List<float> { 0, 150 };
            new GameObject("ScreenResolution").AddComponent<CScreenResolutionController>();

            var warning = Ui("ErrorScreenSizeMessagePanel");
            warning.AddComponent<Canvas>();
            Label(warning, "message", "SmallScreenWarning");
            // Registered under its name as a Host resource and built as a root canvas with its own
            // label.
            Host.RegisterResource("ErrorScreenSizeMessagePanel", warning);

            var canvas = Ui("LogoCanvas");
            canvas.AddComponent<Canvas>();
            // CLogoScene sits on a child object, while the image it drives is a sibling under the
            // canvas.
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
            // Tracks are looked up in a music folder under streaming assets.
            music.resource_path = Path.Combine(Application.streamingAssetsPath, "music");
            var tracks = new[] { "Main_Theme", "Map_Theme" };
            music.AudioClips = new AudioClip[tracks.Length];
            // The lambdas capture track and save, which are new on each iteration, and not i,
            // which all iterations share.
            for (int i = 0; i < tracks.Length; i++)
            {
                music.AudioClips[i] = new AudioClip { name = tracks[i] };
                var track = Picture(panel, "track_" + i, music.playSprite);
                track.gameObject.AddComponent<Button>().onClick.AddListener(() => music.playBottonClick(track));
                Button save = null;
                // The save button is named after the track, e.g. Main_Theme, and passes itself to
                // copyFile.
                save = Click(panel, tracks[i], () => music.copyFile(save));
            }
            Click(panel, "open_folder", music.goToFolder);
            // Opening and closing just toggle the panel's active flag, which starts false.
            Click(panel, "close_music", () => panel.SetActive(false));
            Click(canvas, "Music", () => panel.SetActive(true));
        }

        static void Loading()
        {
            var loading = Ui("LoadingCanvas").AddComponent<CLoadingScene>();
            loading.progress = Picture(loading.gameObject, "progress");
            // The prompt is a child of the progress image, not of the canvas.
            Label(loading.progress.gameObject, "press_any_key", "PressAnyKey");
            Picture(loading.gameObject, "Line", Blank("line"));
            var info = Ui("info", loading.gameObject);
            loading.Name = Label(info, "level_name");
            loading.QuoteText = Label(info, "quote");
            loading.HeroineSprite = Blank("heroine");
            // Photo shows the same heroine sprite stored in HeroineSprite.
            loading.Photo = Picture(info, "Photo", loading.HeroineSprite);
        }

        /// <summary>
        /// Each cartoon scene is a canvas named name_canvas, e.g. cartoon_3_canvas, with a frame
        /// sprite named after the scene.
        /// </summary>
        static void Cartoon(string name)
        {
            var cartoon = Ui(name + "_canvas");
            cartoon.AddComponent<CCartoonScene>();
            Picture(cartoon, "frame", Blank(name));
        }
    }
}
