/*
 * Hides and shows hero units of the listed types by toggling their "image" child and their visible
 * state. TeleportAway hides them after 3.5 s, TeleportAwayNow hides them at once, and
 * TeleportInGame hides them and shows them again 3.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class TeleportFeatures : MonoBehaviour
    {
        public List<E_PEOPLE_TYPE> PeoplesType = new List<E_PEOPLE_TYPE>();

        public void TeleportAway()
        {
            StartCoroutine(Away(3.5f));
        }

        public void TeleportAwayNow()
        {
            StartCoroutine(Away(0));
        }

        IEnumerator Away(float waitTime)
        {
            // With zero wait nothing is yielded, so hiding happens inside the StartCoroutine call
            // itself.
            if (waitTime > 0) yield return new WaitForSeconds(waitTime);
            SetVisibility(false);
        }

        public void TeleportInGame()
        {
            StartCoroutine(In());
        }

        IEnumerator In()
        {
            SetVisibility(false);
            yield return new WaitForSeconds(3.5f);
            SetVisibility(true);
        }

        void SetVisibility(bool visibility)
        {
            foreach (var personType in PeoplesType)
            {
                var hero = CUnitController.Instance.GetHero(personType);
                hero.transform.Find("image").gameObject.SetActive(visibility);
                hero.SetVisible(visibility);
            }
        }
    }
}
