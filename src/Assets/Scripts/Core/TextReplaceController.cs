/*
 * Loads the text table for the build language from an XML file in streaming assets when its object
 * wakes, and serves texts by key through static methods. Every lookup falls back to the key itself
 * when there is no instance or no entry. The helpers build the key or fill in #p around that
 * lookup. SetPanelParametr treats each Text under a panel, active or not, as a key and replaces
 * its content.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Тексты игры по ключам из файла строк текущего языка
    /// </summary>
    public class TextReplaceController : MonoBehaviour
    {
        static TextReplaceController Instance;

        readonly OrderedDictionary<string, string> texts = new OrderedDictionary<string, string>();

        public static bool IsInstance { get { return Instance; } }

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            var config = Resources.Load<GameControllerConfig>("GameControllerConfig");
            // Without a GameControllerConfig in Resources, the language falls back to ENG.
            var lang = config ? config.BuildLanguage : BUILD_LANG.ENG;
            var path = Application.streamingAssetsPath + "/" + GameControllerConfig.LangToDictionaryFileMap[lang];
            // A missing file leaves the table empty, so every lookup returns its key.
            if (!File.Exists(path))
                return;

            var xml = new XmlDocument();
            // With a null resolver, the document does not fetch external entities or DTDs while
            // loading.
            xml.XmlResolver = null;
            xml.Load(path);
            // Only direct children of the root element are read. Nodes without a key attribute are
            // skipped, and a repeated key keeps the last text.
            foreach (XmlNode node in xml.DocumentElement)
            {
                if (node.Attributes?["key"] == null)
                    continue;
                texts[node.Attributes["key"].Value] = node.InnerText;
            }
        }

        public static string GetTextByKey(string key)
        {
            string text;
            return IsInstance && Instance.texts.TryGetValue(key, out text) ? text : key;
        }

        public static string GetText(string key)
        {
            return GetTextByKey(key);
        }

        public static string GetTextWithParameter<T>(string key, T parameter)
        {
            // Every #p in the text is replaced, so 'Next at #p' with 50 gives 'Next at 50'.
            return GetTextByKey(key).Replace("#p", parameter.ToString());
        }

        public static string GetTextThroughParameter<T>(string key, T parameter)
        {
            // The parameter is appended to the key, so GetLevelName(3) looks up LevelName3.
            return GetTextByKey(key + parameter);
        }

        public static string GetLevelName(int level)
        {
            return GetTextThroughParameter("LevelName", level);
        }

        public static string GetShortLevelName(int level)
        {
            return GetTextThroughParameter("ShortLevelName", level);
        }

        public static List<string> GetStringsContains(string part)
        {
            if (!IsInstance)
                return new List<string>();
            return Instance.texts.Where(s => s.Key.Contains(part)).Select(s => s.Value).ToList();
        }

        /// <summary>
        /// Переводит все тексты панели, их содержимое - ключи
        /// </summary>
        public static void SetPanelParametr(GameObject panel)
        {
            // A Text whose content is not a key keeps that content unchanged.
            foreach (var text in panel.GetComponentsInChildren<Text>(true))
                text.text = GetTextByKey(text.text);
        }
    }
}
