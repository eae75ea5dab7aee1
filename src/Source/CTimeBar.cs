/*
 * Sprite-based progress bar. StartFilling runs it over a duration in Update, while SetFilling sets
 * a fraction directly and pauses it. Either way, the fill goes through SetImageFilling, which
 * subclasses can override. The bar hides itself in Awake and whenever it fills.
 */
using UnityEngine;

namespace game
{

    public class CTimeBar : MonoBehaviour
    {
        private bool isPause = true;
        private SpriteRenderer image;
        private float fillingTime;
        private float timePassed;
        private float fullWidth;

        protected void Awake()
        {
            image = gameObject.GetComponent<SpriteRenderer>();
            fullWidth = image.size.x;
            gameObject.SetActive(false); 
        }

        public void SetFilling(float t)  // установить значения таймера вручную
        {
            // With fillingTime set to 1, t acts as a fraction: 0.25 shows a quarter bar, and 1 or
            // more hides the bar.
            fillingTime = 1f;
            timePassed = t;
            gameObject.SetActive(true);
            isPause = true;
            if (timePassed >= fillingTime)
            {
                gameObject.SetActive(false);
                timePassed = fillingTime;
            }
            SetImageFilling(timePassed / fillingTime);
        }

        protected virtual void SetImageFilling(float f)
        {
            image.size = new Vector2(fullWidth * f, image.size.y);
        }

        public void StartFilling(float time)  // запускает таймер
        {
            fillingTime = time;
            timePassed = 0;
            gameObject.SetActive(true);
            isPause = false;
        }

        private void Update()
        {
            // Unity skips Update on inactive objects, so hiding at full also stops the timer.
            if (image.enabled && !isPause)
            {
                timePassed += Time.deltaTime;
                if (timePassed >= fillingTime)
                {
                    gameObject.SetActive(false);
                    timePassed = fillingTime;
                }
                SetImageFilling(timePassed / fillingTime);
            }
        }
    }

}
