/*
 * Counts the workers on an object. CancelInteraction takes one away but never goes below zero, and
 * HilightWorkers sets a flag that this class never clears.
 */
using UnityEngine;

namespace game
{
    /// <summary>
    /// Рабочие, занятые объектом
    /// </summary>
    public class BuildingWorkerController : MonoBehaviour
    {
        public int Workers;
        public bool IsHilight { get; private set; }

        public void CancelInteraction()
        {
            if (Workers > 0)
                Workers--;
        }

        public void HilightWorkers()
        {
            IsHilight = true;
        }
    }
}
