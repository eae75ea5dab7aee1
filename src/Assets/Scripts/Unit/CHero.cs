/*
 * Per-hero settings: a people type, a movement speed that CUnitController can scale, and a
 * visibility flag that starts as true.
 */
using UnityEngine;

namespace game
{
    public class CHero : MonoBehaviour
    {
        public E_PEOPLE_TYPE hero_type;
        public float speed = 1f;
        public bool IsVisible { get; private set; } = true;

        public void SetVisible(bool visible)
        {
            IsVisible = visible;
        }
    }
}
