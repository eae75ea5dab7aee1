/*
 * Holds a list of bubble objects set from outside and switches every one of them off at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class CBubble : MonoBehaviour
    {
        public List<GameObject> Bubbles = new List<GameObject>();

        public void HideAnyBubble()
        {
            foreach (var bubble in Bubbles)
                bubble.SetActive(false);
        }
    }
}
