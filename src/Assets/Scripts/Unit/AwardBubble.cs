/*
 * Tooltip for awards: Show fills header, content and result from a three-string array and moves to
 * the award's position, and Hide parks it out of view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace game {
    public class AwardBubble : MonoBehaviour {
        [SerializeField]
        Text
            header,
            content,
            result;

        void Start() {
            Hide();
        }

        public void Show(Vector3 position, string[] tipText) {
            header.text = tipText[0];
            content.text = tipText[1];
            result.text = tipText[2];
            // Clamps x to between -4.6 and 4.6 while keeping its sign: 6 becomes 4.6 and -7
            // becomes -4.6.
            position.x = Math.Min(Math.Abs(position.x), 4.6f) * Math.Sign(position.x);
            
            transform.position = position;
        }

        public void Hide() {
            // Moves to (0, 0, -1000), so x and y are reset as well.
            transform.position = Vector3.back * 1000;
        }
    }
}
