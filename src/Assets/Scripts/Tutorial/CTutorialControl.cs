/*
 * Canvas that owns the tutorial hints: each frame it puts itself behind (sorting order 19) or in
 * front (21) of the game UI, and OffTutorial turns hints off in the profile and switches every
 * child hint off.
 */
using UnityEngine;

namespace game
{
    public class CTutorialControl : MonoBehaviour
    {
        private Canvas _canvas;

        public bool isPanelTutorial
        {
            get;
            set;
        }

        private void Start()
        {
            _canvas = gameObject.GetComponent<Canvas>();
        }

        public void ShowSkipMenu()
        {
        }

        public void OffTutorial()
        {
            // CTutorialHint.Start reads this common flag; 0 makes new chains end immediately.
            ProfileManager.SetCommonProperty("isShowHint", 0);
            allHintOff();
        }

        private void allHintOff()
        {
            CTutorialHint[] hints = gameObject.GetComponentsInChildren<CTutorialHint>(true);
            foreach (CTutorialHint hint in hints)
            {
                hint.HintOff();
            }
        }

        private void Update()
        {
            // Panel tutorials go behind when the base UI panel is hidden; others go behind
            // whenever a UI panel is visible.
            var isBehind = (isPanelTutorial) ? !CLevelController.Instance.IsBaseUIPanelVisible() : CLevelController.Instance.IsUIPanelVisible();
            _canvas.sortingOrder = isBehind ? 19 : 21;
        }
    }
}
