using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace game.Tests
{
    /// <summary>
    /// Each test starts the example's game anew, on a new profile, as the player would
    /// </summary>
    public abstract class Play
    {
        protected Play()
        {
            // Host state and the profile folder are both reset, because tests share static state
            // and run one at a time.
            Host.Reset();
            // A new GUID folder gives each test an empty profile.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
            Scenes.Register();
            Host.LoadFirstScene("LogoScene");
        }

        /// <summary>Goes straight to a scene (level_N, Town, MapScene...) with the kept objects of the logo scene</summary>
        protected static void Go(string scene)
        {
            SceneManager.Instance.MoveToSceneFast(scene, 0);
            // The short wait lets the new scene start before any assert.
            Wait(0.1f);
        }

        /// <summary>
        /// Invariant culture keeps the decimal point, so 0.1 is never sent as "0,1".
        /// </summary>
        protected static void Wait(float seconds) => Program.Run("wait", seconds.ToString(CultureInfo.InvariantCulture));
        protected static void Do(string command, string argument = "") => Program.Run(command, argument);

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        protected static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
        protected static string[] Texts => UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    }
}
