/*
 * Plays logo images listed in StreamingAssets/Logos/Logos.xml, fading each in and out, and moves
 * to the main menu after the last. Each Logo element gives, by attribute position, an image path
 * relative to StreamingAssets, a display time in milliseconds and a skippable flag. Sprites are
 * loaded at start and destroyed as each logo ends. With no usable entries the main menu follows at
 * once.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Скрипт, отображающий логотипы студий
    /// </summary>
    public class CLogoScene : MonoBehaviour
    {
        public Image mainImage;
        public float timeToHide = 1.0f;

        private readonly List<Sprite> _sprites = new List<Sprite>();
        private int _currentIndex = -1;
        private readonly List<int> _times = new List<int>();
        private readonly List<bool> _skippables = new List<bool>();

        private readonly Color _fadeColor = new Color(1f, 1f, 1f, 0f);

        private float _middleTime, _currentTime;
        private bool _currentSkippable;

        // Use this for initialization
        void Start()
        {
            var path = Application.streamingAssetsPath + "/Logos/Logos.xml";
            if (File.Exists(path))
            {
                string xml_string;
                using (var stream = new StreamReader(path))
                {
                    xml_string = stream.ReadToEnd();
                }
                var xml = new XmlDocument();
                // Without a resolver the document cannot pull in external resources.
                xml.XmlResolver = null;
                Debug.Log(xml_string);

                xml.LoadXml(xml_string);

                if (xml.DocumentElement?.Name == "Logos")
                    foreach (XmlNode node in xml.DocumentElement)
                    {
                        // Entries with fewer than three attributes or a missing image file are
                        // skipped, which keeps the three lists aligned by index.
                        if (node.Name != "Logo" || node.Attributes == null || node.Attributes.Count < 3)
                            continue;
                        var logoFullName = Application.streamingAssetsPath + "/" + node.Attributes[0].Value;
                        if (File.Exists(logoFullName))
                        {
                            _sprites.Add( CommonIncludes.LoadNewSprite(logoFullName, null, 100));
                            _times.Add(int.Parse(node.Attributes[1].Value));
                            // Skippable when the value starts with a lowercase t, as in true.
                            _skippables.Add(node.Attributes[2].Value[0] == 't');
                        }
                    }
            }

            Debug.Log("End xml read");
            NextLogo();
            // Lengthens the first logo by half a second.
            _currentTime += 0.5f;
        }

        void NextLogo()
        { 
            // Logo sprites are created at runtime, so each one is destroyed when its logo ends.
            if (_currentIndex >= 0 && _currentIndex < _sprites.Count)
                Destroy(_sprites[_currentIndex]);
            _currentIndex += 1;
            if (_currentIndex >= _sprites.Count)
                return;
            StartLogo(_currentIndex);
        }

        void StartLogo(int index)
        {
            mainImage.color = _fadeColor;
            mainImage.sprite = _sprites[index];
            _currentSkippable = _skippables[index];
            // Display time plus one fade in and one fade out: 2000 ms with timeToHide 1 gives 4 s,
            // with the middle at 2 s.
            _currentTime = _times[index] / 1000f + 2 * timeToHide;
            _middleTime = _currentTime / 2f;
        }
        // Update is called once per frame
        void Update()
        {
            if (Input.anyKeyDown && _currentSkippable)
                { NextLogo(); }
            _currentTime -= Time.deltaTime;
            var newColor = _fadeColor;
            // Alpha rises while counting down to the middle and falls in step after it: with 4 s
            // in total, 3.5 s left gives 0.5 and 0.5 s left gives 0.5 again, while in between the
            // value exceeds 1.
            newColor.a = ((_currentTime > _middleTime) ? _middleTime * 2f - _currentTime : _currentTime) / timeToHide;
            mainImage.color = newColor;
            if (_currentTime < 0)
            {
                NextLogo();
            }
            // Past the last logo the main menu is requested.
            if (_currentIndex >= _sprites.Count)
            {
                MoveToNextScene();
            }
        }

        private void MoveToNextScene()
        {
            SceneManager.Instance.MoveToScene("MainMenuScene");
        }
    }
}
