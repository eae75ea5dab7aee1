/*
 * One step in a linked chain of tutorial hints. Awake adds one to nextHint's isChainStart, so a
 * hint opens only after every predecessor has called chainStart; a chain head waits for
 * needToStart resources and any open dialog. An opened hint spawns one arrow per config and shows
 * its images, then ends when its arrows report done or its timer runs out, once needToEnd
 * resources are present, and hands on to nextHint. With hints off in the profile a head switches
 * off its whole chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CTutorialHint : MonoBehaviour
    {
        private delegate void simpleDeligate();

        public ResourceList needToStart;
        public float timeToEnd;
        public CTutorialHint nextHint;
        public ResourceList needToEnd;

        public TutorialArrowConfig[] TutorialArrowConfigs;
        public CTutorialArrow TutorialArrowPrefrab;
        public bool isPanelTutorial;
        private CTutorialArrow[] TutorialArrows;
        private bool isTimeActiv;
        private int ActivateArowCount;

        /// <summary>
        /// Predecessors that still have to call chainStart; 0 marks a chain head.
        /// </summary>
        private int isChainStart;
        private bool isChainEnd;
        /// <summary>
        /// True until the hint is shown, which holds the countdown.
        /// </summary>
        private bool isStartWate;

        public bool SkipOnEasi;

        private void Awake()
        {
            if (nextHint)
            {
                nextHint.isChainStart++;
            }
        }

        private void Start()
        {
            // A positive timeToEnd enables a countdown that starts only when the hint is shown.
            isTimeActiv = timeToEnd > 0;
            ActivateArowCount = TutorialArrowConfigs.Length;
            TutorialArrows = new CTutorialArrow[ActivateArowCount];

            int i = ActivateArowCount;
            for (int j = 0; j < i; j++)
            {
                TutorialArrows[j] = Instantiate(TutorialArrowPrefrab);
                // Arrows sit under the tutorial canvas, not under the hint, so selfShow leaves
                // them alone and they are destroyed explicitly when the hint ends.
                TutorialArrows[j].transform.SetParent(transform.parent);
                TutorialArrows[j].InitializeByParent(this, TutorialArrowConfigs[j]);
            }

            selfShow(false);
            isStartWate = true;

            if (isChainStart <= 0)
            {
                isChainEnd = ProfileManager.GetCommonProperty("isShowHint") == 0;
                if (isChainEnd)
                {
                    chainOff();
                    return;
                }
                StartCoroutine(WaitResAndDo(needToStart, () =>
                {
                    chainStart();
                }));
            }
        }

        private void chainStart()
        {
            // With two predecessors, the first call leaves 1 and returns and the second reaches 0;
            // resource retries below decrement again, which the <= 0 checks still accept.
            isChainStart--;
            if (isChainStart > 0) return;

            if (CLevelController.Instance.EnoughResources(needToStart, false) == false)
            {
                StartCoroutine(WaitResAndDo(needToStart, () =>
                {
                    chainStart();
                }));
                return;
            }

            // A hint that already ended early, or is marked to skip on easy difficulty, passes
            // straight to the next without showing.
            if (isChainEnd || (SkipOnEasi && ProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY))
            {
                if (nextHint)
                {
                    nextHint.chainStart();
                }
                return;
            }

            foreach (var arrow in TutorialArrows)
            {
                arrow.Show();
            }

            selfShow(true);
            isStartWate = false;

            // Tells the canvas which visibility rule to use for its sorting order.
            transform.parent.GetComponent<CTutorialControl>().isPanelTutorial = isPanelTutorial;
            // A hint without arrows heads for its end at once; GoNextHint still waits for the
            // timer and needToEnd.
            if (ActivateArowCount <= 0)
            {
                GoNextHint();
            }
        }

        private void Update()
        {
            if (isTimeActiv == false) return;
            if (isStartWate) return;

            // Once the countdown drops below zero the hint ends even if arrows remain.
            timeToEnd -= Time.deltaTime;
            if (timeToEnd < 0) GoNextHint();
        }

        private void selfShow(bool isOn)
        {
            foreach (var r in transform.GetComponentsInChildren<Image>(true))
            {
                r.gameObject.SetActive(isOn);
            }
        }

        public void hideHint()
        {
            selfShow(false);
            // For a hint without arrows, clearing the timer lets GoNextHint get past its timer
            // check.
            if (ActivateArowCount <= 0)
            {
                timeToEnd = 0;
            }
        }

        public void SkipTutorial()
        {
            transform.parent.GetComponent<CTutorialControl>().ShowSkipMenu();
        }

        public void ArowDeactiv()
        {
            ActivateArowCount--;
            if (ActivateArowCount <= 0)
            {
                GoNextHint();
            }
        }

        private void GoNextHint()
        {
            // A running timer blocks ending; Update calls again after it drops below zero.
            if (timeToEnd > 0) return;
            if (CLevelController.Instance.EnoughResources(needToEnd, false) == false)
            {
                StartCoroutine(WaitResAndDo(needToEnd, () =>
                {
                    GoNextHint();
                }));
                return;
            }

            foreach (var arrow in TutorialArrows)
            {
                Destroy(arrow.gameObject);
            }

            gameObject.SetActive(false);
            // If predecessors are still pending, the hint marks itself ended so their later
            // chainStart skips straight on.
            if (isChainStart <= 0)
            {
                if (nextHint)
                {
                    nextHint.chainStart();
                }
            }
            else
            {
                isChainEnd = true;
            }
        }

        IEnumerator WaitResAndDo(ResourceList need, simpleDeligate p)
        {
            // Waits at least past this frame, then for the dialog panel to close, then checks
            // resources once per frame before running the callback.
            yield return new WaitForEndOfFrame();
            while (CLevelController.Instance.GetComponent<CDialog>().DialogPanel.IsCurrent)//ждем закрытия диалога
            { yield return null; }

            do { yield return null; }
            while (CLevelController.Instance.EnoughResources(need, false) == false);

            p();
        }

        /// <summary>
        /// Switches off this hint and every hint after it in the chain.
        /// </summary>
        private void chainOff()
        {
            HintOff();
            if (nextHint)
            {
                nextHint.chainOff();
            }
        }

        public void HintOff()
        {
            selfShow(false);
            // Before Start builds the array only the images are hidden and the object stays
            // active.
            if (TutorialArrows == null) return;
            foreach (var arrow in TutorialArrows)
            {
                if (arrow)
                {
                    Destroy(arrow.gameObject);
                }
            }
            // An empty array makes later loops over arrows do nothing.
            TutorialArrows = new CTutorialArrow[0];
            gameObject.SetActive(false);
        }
    }
}
