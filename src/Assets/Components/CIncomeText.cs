/*
 * Animates a popup for gained resources: an optional queue delay, a scale-up, a one-unit rise, and
 * then the popup object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Скрипт, управляющий визуалкой появления добавляемых ресурсов
    /// </summary>
    public class CIncomeText : MonoBehaviour
    {
        /// <summary>
        /// Shared by every popup: the earliest time the next queued popup may start.
        /// </summary>
        static float LastTime;

        public IEnumerator show(string text, Sprite resSprite, Vector2 pos, bool isQueue)
        {
            // Queued popups start half a second apart: with LastTime 10.5 at time 10, this one
            // waits 0.5 s and the next slot moves to 11.
            if (isQueue)
            {
                float queueTime = LastTime - Time.time;
                if (queueTime > 0)
                {
                    LastTime += 0.5f;
                    yield return new WaitForSeconds(queueTime);
                }
                else
                    LastTime = Time.time + 0.5f;
            }

            gameObject.SetActive(true);
            GetComponent<Text>().text = text;
            transform.Find("icon").GetComponent<Image>().sprite = resSprite;

            Vector3 startPos = pos;
            transform.localPosition = Vector3.zero;
            startPos.z = transform.position.z;
            transform.position = startPos;

            // Grows from zero to full size at three units per second, about a third of a second,
            // in scaled time.
            float _scale = 0;
            while (_scale <= 1)
            {
                transform.localScale = new Vector3(_scale, _scale, 1);
                yield return null;
                _scale += 3 * Time.deltaTime;
            }

            // Then rises one world unit over about one second before being destroyed.
            Vector3 endPosition = startPos + new Vector3(0, 1);
            _scale = 0f;
            while (_scale <= 1)
            {
                transform.position = Vector3.Lerp(startPos, endPosition, _scale);
                yield return null;
                _scale += 1f * Time.deltaTime;
            }

            Destroy(this.gameObject);
        }
    }
}
