/*
 * Swaps the sprite shown by a SpriteRenderer or UI Image on the same object among an indexed list,
 * and mirrors each change onto an optional child holder at the same index. OnEnable finds the
 * renderer, matches currentIndex to the sprite already shown and pads the child's list so indexes
 * line up. The stepping, random, timed and proportional methods all go through SetSpriteByIndex,
 * which rejects out-of-range or unchanged indexes and reports whether it switched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CImageHolder : MonoBehaviour
    {
        public List<Sprite> Sprites = new List<Sprite>();
        [SerializeField]
        CImageHolder ChildImageHolder;

        SpriteRenderer spriteRenderer;
        Image image;
        int currentIndex;

        private void OnEnable()
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            image = gameObject.GetComponent<Image>();

            // With neither renderer the component removes itself, since SetIndex would otherwise
            // read a null image.
            if (!spriteRenderer && !image)
            {
                Destroy(this);
            }
            else
            {
                SetIndex();
            }

            if (ChildImageHolder)
            {
                // Pads the child's list with nulls so an index valid here is never rejected by the
                // child; padded slots show no sprite.
                while (ChildImageHolder.Sprites.Count < Sprites.Count)
                {
                    ChildImageHolder.Sprites.Add(null);
                }
            }
        }

        void SetIndex()
        {
            Sprite sprite = spriteRenderer ? spriteRenderer.sprite : image.sprite;
            // FindIndex gives -1 when the shown sprite is not in the list, so the check below
            // applies index 0, which passes the unchanged-index test because -1 differs from 0.
            currentIndex = Sprites.FindIndex(s => s == sprite);
            if (currentIndex < 0)
            {
                SetSpriteByIndex(0);
            }
        }

        public void SetSpriteBy(int index)
        {
            SetSpriteByIndex(index);
        }

        public bool SetSpriteByIndex(int index)
        {
            // Past-the-end steps just return false, so NextSprite stops at the last sprite instead
            // of wrapping, and an unchanged index does not re-trigger the child.
            if (index < 0 || index >= Sprites.Count || index == currentIndex)
                return false;

            if (spriteRenderer)
            {
                spriteRenderer.sprite = Sprites[index];
            }
            else
            {
                image.sprite = Sprites[index];
            }
            currentIndex = index;

            if (ChildImageHolder)
            {
                ChildImageHolder.SetSpriteByIndex(index);
            }

            return true;
        }

        public bool NextSprite()
        {
            return SetSpriteByIndex(currentIndex + 1);
        }

        public bool PrivSprite()
        {
            return SetSpriteByIndex(currentIndex - 1);
        }

        public void NextSpriteV()
        {
            SetSpriteByIndex(currentIndex + 1);
        }

        public void NextSpriteC()
        {
            // Wraps around: with 3 sprites, index 2 goes to 0.
            SetSpriteByIndex((currentIndex + 1) % (Sprites.Count));
        }

        public int GetCount()
        {
        	return Sprites.Count;
        }

        public void RandomSprite()
        {
            // The integer overload excludes the maximum, giving 0 to Count-1; picking the current
            // index changes nothing.
            int index = UnityEngine.Random.Range(0, Sprites.Count);
            SetSpriteByIndex(index);
        }

        public void AutoUpdate(float time)
        {
            SetSpriteByIndex(0);
            StartCoroutine(SwitchImageByTimer(time));
        }

        public void SetTime(float time)
        {
            // Maps a 0..1 fraction onto the list: with 5 sprites, 0.6 gives 2.4, floored to index
            // 2, and 1 gives the last index 4.
            var nextSpriteTimer = time * (Sprites.Count - 1);
            SetSpriteByIndex(Mathf.FloorToInt(nextSpriteTimer));
        }

        IEnumerator SwitchImageByTimer(float time)
        {
            if (Sprites.Count <= 1 || currentIndex >= Sprites.Count) yield break;

            // Spreads the time over the remaining steps: with 5 sprites from index 0, count is 4
            // and a time of 2 gives 0.5 s per switch.
            var count = Sprites.Count - currentIndex - 1;
            var wait_timer = time / count;
            for (int i = 0; i < count; i++)
            {
                yield return new WaitForSeconds(wait_timer);
                NextSprite();
            }
        }
    }
}
