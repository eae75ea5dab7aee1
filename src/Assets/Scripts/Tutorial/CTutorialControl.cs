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
            ProfileManager.SetCommonProperty("isShowHint", 0);
            allHintOff();
        }

        private void allHintOff()
        {
            CTutorialHint[] hintCount = gameObject.GetComponentsInChildren<CTutorialHint>(true);
            foreach (CTutorialHint hint in hintCount)
            {
                hint.HintOff();
            }
        }

        private void Update()
        {
            var b = (isPanelTutorial) ? !CLevelController.Instance.IsBaseUIPanelVisible() : CLevelController.Instance.IsUIPanelVisible();
            _canvas.sortingOrder = b ? 19 : 21;
        }
    }
}
