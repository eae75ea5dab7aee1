/*
 * Medal icon with at most one level threshold per sprite, loaded by object name from
 * CAwardLevelsHolder with '|' replaced by '_'. setRichedValue records progress, lights the icon
 * once any threshold is met and returns the next threshold to reach. Hovering shows the tip text
 * in a shared AwardBubble and brightens background and frame; parentStart must run first because
 * it sets the images, bubble and thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game {
    public class Award : MonoBehaviour {

        public int lastValue;
        public List<Sprite> Sprites;
 
        List<int> Levels;

        public string[] TipText;

        private AwardBubble buble;

        private Image self, bg, frame;
        
        Color startAlphaColor = new Color(1, 1, 1, 40f/255f);
        Color shadowColor = new Color(.6f, .6f, .6f);

        public void parentStart(AwardBubble _buble) {
            buble = _buble;
            var images = GetComponentsInChildren<Image>();
            // Depends on child Image order: background, then icon, then frame.
            bg = images[0];
            self = images[1];
            frame = images[2];
            
            self.color = shadowColor;
            TipText = new string[3];
            
            Levels = new List<int>();
            Levels.AddRange(CAwardLevelsHolder.Instance.getLevelsByShortName(name.Replace('|','_')));
            if (Levels.Count <= 0)
                Debug.Log(name);
            // Drops thresholds beyond the sprite count: 5 levels with 3 sprites keep the first 3.
            for (int i = Levels.Count; i > Sprites.Count; i--)
                Levels.RemoveAt(i - 1);
            
            // Starts in the not-hovered look, hiding the bubble and dimming background and frame.
            OnMouseExit();
        }

        public bool isGoldMedal() {
            // Gold once the highest kept threshold is reached.
            return Levels[Levels.Count-1] <= lastValue;
        }

        public int setRichedValue(int value) {
            lastValue = value;
            // Scans from the top: with levels 10, 50, 100, a value of 60 returns 100, 100 returns
            // 0 since all are met, and 5 returns 10 with the icon left shaded.
            for (int i = Levels.Count - 1; i >= 0; i--) {
                if (value >= Levels[i]) {
                    self.color = Color.white;
                    if (i == Levels.Count - 1)
                        return 0;
                    return Levels[i + 1];
                }
            }
            return Levels[0];
        }

        internal void setFullTipText(string tipName, string tipText, string tipResult) {
            TipText[0] = tipName;
            TipText[1] = tipText;
            TipText[2] = tipResult;

            FindTextAndFill("name", tipName);
            FindTextAndFill("text", tipText);
            FindTextAndFill("result", tipResult);
        }

        private void FindTextAndFill(string textName, string text)
        {
            var nameTransform = transform.Find(textName);
            if(!nameTransform)
                return;

            var nameText = nameTransform.GetComponent<Text>();
            if(!nameText)
                return;

            nameText.text = text;
        }

        void OnMouseEnter() {
            buble.Show(transform.position, TipText);
            bg.color = Color.white;
            frame.color = Color.white;
        }

        void OnMouseExit() {
            buble.Hide();
            bg.color = shadowColor;
            frame.color = shadowColor;
        }

    }
}
