/*
 * Serializable settings for one tutorial arrow. stopCount starts at 1 and tipObjectName starts as
 * an empty string.
 */
using System;
using UnityEngine.UI;

namespace game
{
    [Serializable]
    public class TutorialArrowConfig
    {
        public Button tipButton;
        public string tipObjectName = "";
        public Interactable.InteractableObject universalObject;
        public int stopCount = 1;
        public bool isHide;
    }
}
