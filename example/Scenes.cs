/*
 * Registers scene builders and resources with Host, and holds the helpers every builder uses to
 * make named UI objects, blank sprites, labels, pictures, buttons and hidden panels. Register runs
 * before the first scene loads, as Main calls it. Objects get the names that console commands and
 * GameObject.Find rely on.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Сцены игры, собранные так, как их собирает редактор Unity: объекты, имена, поля и кнопки
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// These level numbers are shared by the owl resources, the LevelN scenes and the map
        /// buttons, and their ranges choose a map group.
        /// </summary>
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
                // name is declared inside the loop, so each closure builds its own cartoon.
                // Capturing i instead would give every closure the final value 6.
                string name = "cartoon_" + i;
                Host.RegisterScene(name, () => Cartoon(name));
            }
            // Town and all LevelN scenes share the same builder.
            Host.RegisterScene("Town", Level);
            foreach (var level in Levels)
                Host.RegisterScene("Level" + level, Level);
        }

        #region Helpers

        public static GameObject Ui(string name, GameObject parent = null)
        {
            // The RectTransform is given at creation, so the object is a UI element from the
            // start.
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
            // Uses a 1x1 texture with a centered pivot. The sprite carries the name that the show
            // command prints.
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
            // GameObject.Find skips inactive objects, so the console cannot target them until they
            // are activated.
            go.SetActive(false);
            return go;
        }

        /// <summary>Закрытое поле, как его заполняет инспектор</summary>
        static void Set(object target, string field, object value)
        {
            // GetField returns null for a missing name, which makes SetValue throw a
            // NullReferenceException. Private fields declared on base classes are not found.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static CDialog Dialog(GameObject owner)
        {
            var dialog = owner.AddComponent<CDialog>();
            var panel = Ui("dialog_panel", owner);
            dialog.DialogPanel = panel.AddComponent<Panel>();
            // A click on dialog_panel advances the dialog through Next.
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
    }
}
