/*
 * Holds a shield flag that Start turns off and EnableShield sets.
 */
using UnityEngine;

namespace game
{
    public class WorkerShield : MonoBehaviour
    {
        public bool shield_enabled = false;

        void Start()
        {
            shield_enabled = false;
        }

        public void EnableShield(bool b)
        {
            shield_enabled = b;
        }
    }
}
