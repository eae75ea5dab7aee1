/*
 * Bobbing arrow pointing at a tutorial target, either a button (given, or found by name under the
 * level controller) or an interactable object. Clicks on the button or state changes of the object
 * count stopCount down; at zero the arrow tells its parent hint through ArowDeactiv and disables
 * itself. InitializeByParent sets the fields Update relies on, and the arrow stays invisible until
 * Show is called.
 */
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CTutorialArrow : MonoBehaviour
    {
        /// <summary>
        /// Number of clicks or state changes the target needs before this arrow is done.
        /// </summary>
        private int stopCount = 1;
        private Button tipButton;
        private string tipObjectName;
        private GameObject tipObject;
        private Interactable.InteractableObject universalObject;
        private bool isUniversalObject;
        private bool isShow;

        private CTutorialHint parent;
        private Image self;

        private float time;
        private Transform arrowTransform;

        public void InitializeByParent(CTutorialHint _parent, TutorialArrowConfig config)
        {
            tipButton = config.tipButton;
            tipObjectName = config.tipObjectName;
            universalObject = config.universalObject;
            stopCount = config.stopCount;
            gameObject.GetComponentInChildren<Image>().enabled = false;

            parent = _parent;
            if (tipButton)
            {
                tipObject = tipButton.gameObject;
            }
            else if (tipObjectName != "")
            {
                Button[] buttonChildren = CLevelController.Instance.transform.GetComponentsInChildren<Button>(true);
                foreach (var but in buttonChildren)
                {
                    if (but.name == tipObjectName)
                    {
                        tipButton = but;
                    }
                }
                // No matching button: the arrow counts as done for its parent and switches off,
                // skipping the rest of setup.
                if (!tipButton)
                {
                    parent.ArowDeactiv();
                    gameObject.SetActive(false);
                    return;
                }
                tipObject = tipButton.gameObject;
            }

            if (tipButton)
            {
                tipButton.onClick.AddListener(DecreaseStopCount);
            }
            // An interactable target overrides tipObject, pointing at its main_image child when it
            // has one.
            if (universalObject)
            {
                Transform main_image = universalObject.transform.Find("main_image");
                if (main_image)
                {
                    tipObject = main_image.gameObject;
                }
                else
                {
                    tipObject = universalObject.gameObject;

                }
                isUniversalObject = true;
                universalObject.OnStateChange.AddListener(DecreaseStopCount);
            }

            SetTransform();

            isShow = false;
            // A count already at zero reports done at once, though the arrow itself stays active.
            if (stopCount <= 0) parent.ArowDeactiv();
            self = gameObject.GetComponentInChildren<Image>();

            if (config.isHide)
            {
                self.gameObject.SetActive(false);
            }

            arrowTransform = transform.GetChild(0);
        }

        public void Show()
        {
            isShow = true;
            // Arrows placed above world y 4.5 are turned 120 degrees about z.
            if (transform.position.y > 4.5f)
            {
                transform.localRotation = Quaternion.Euler(0, 0, 120);
            }
        }

        void SetTransform()
        {
            transform.localScale = Vector3.one;

            transform.position = tipObject.transform.position;
            // Casting to Vector2 drops z, so the local z becomes 0.
            transform.localPosition = (Vector2)transform.localPosition;
        }

        /// <summary>
        /// Overload matching OnStateChange's EventInfo signature.
        /// </summary>
        private void DecreaseStopCount(EventInfo i)
        {
            DecreaseStopCount();
        }

        private void DecreaseStopCount()
        {
            stopCount--;
            if (stopCount <= 0)
            {
                parent.ArowDeactiv();
                gameObject.SetActive(false);
                // Called directly to unhook the listeners right away; the component itself is not
                // destroyed here.
                OnDestroy();
            }
        }

        private void OnDestroy()
        {
            if (tipButton)
                tipButton.onClick.RemoveListener(DecreaseStopCount);
            if (isUniversalObject)
                universalObject.OnStateChange.RemoveListener(DecreaseStopCount);
        }

        private void Update()
        {
            // Visible only after Show and while the target is active in the hierarchy.
            self.enabled = (isShow && tipObject.activeInHierarchy);

            UpAndDown();

            // Only interactable targets are re-tracked each frame; button targets keep the
            // position taken at initialization.
            if (!isUniversalObject) return;
            SetTransform();
        }

        void UpAndDown()
        {
            // Unscaled time keeps it bobbing while paused; time grows by 2 per second, so one sine
            // cycle takes about 3.14 s, with 25 units of travel either way.
            time += Time.unscaledDeltaTime * 2;
            arrowTransform.localPosition = new Vector3(0, Mathf.Sin(time) * 25);
        }
    }
}
