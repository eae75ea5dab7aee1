/*
 * Drives the game from a console. Main registers every scene builder, prints each scene load,
 * starts at LogoScene, then reads one command per line until input ends or Host.QuitRequested
 * becomes true. Run turns each command into an action on the built objects and then advances the
 * simulation through Host.Step, so effects show up before the next command is read. Any exception
 * a command throws is printed, and the loop goes on with the next line.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Хост вместо Unity: строит сцены, крутит кадры, принимает команды по строке
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Simulated seconds per step: 0.05 gives 20 steps per simulated second.
        /// </summary>
        const float frameTime = 0.05f;

        public static void Main()
        {
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
            Host.LoadFirstScene("LogoScene");
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Splitting into at most two parts keeps the rest of the line as one argument, so
                // "click worker/image" passes the whole path and names with spaces survive.
                var words = line.Trim().Split(' ', 2);
                try
                {
                    // A line with no argument passes an empty string.
                    Run(words[0], words.Length > 1 ? words[1] : "");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        public static void Run(string command, string argument)
        {
            // The lookup runs for every command, but only click, hover and leave need a hit.
            // Objects hidden with SetActive(false) are not found.
            var target = GameObject.Find(argument);
            if (!target && (command == "click" || command == "hover" || command == "leave"))
            {
                Console.WriteLine("no active object named " + argument);
                return;
            }
            switch (command)
            {
                case "wait":
                    // "wait 1" runs about 20 steps of 0.05 and stops early on quit. It returns
                    // without the extra step below.
                    for (float time = 0; time < float.Parse(argument) && !Host.QuitRequested; time += frameTime)
                        Host.Step(frameTime);
                    return;
                case "key":
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    break;
                case "click":
                    var button = target.GetComponent<Button>();
                    // A button that is missing or not interactable falls back to OnMouseUp, which
                    // reaches scripts that handle mouse clicks on colliders.
                    if (button && button.interactable)
                        button.onClick.Invoke();
                    else
                        target.SendMessage("OnMouseUp");
                    break;
                case "hover":
                case "leave":
                    // Every EventTrigger gets the call, because Hover adds a separate trigger per
                    // entry. Null event data is passed, which the Hover callbacks ignore.
                    foreach (var trigger in target.GetComponents<EventTrigger>())
                    {
                        if (command == "hover")
                            trigger.OnPointerEnter(null);
                        else
                            trigger.OnPointerExit(null);
                    }
                    target.SendMessage(command == "hover" ? "OnMouseEnter" : "OnMouseExit");
                    break;
                case "show":
                    Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
                        Console.WriteLine("  text " + text.name + ": " + text.text);
                    foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>())
                        if (image.sprite)
                            Console.WriteLine("  image " + image.name + ": " + image.sprite.name);
                    return;
                case "fullscreen":
                    Screen.fullScreen = !Screen.fullScreen;
                    break;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    Console.WriteLine("commands: wait S, key NAME, click NAME, hover NAME, leave NAME, show, fullscreen, quit");
                    return;
            }
            // Only key, click, hover, leave and fullscreen reach this single step.
            Host.Step(frameTime);
        }
    }
}
