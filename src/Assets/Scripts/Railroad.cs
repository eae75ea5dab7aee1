using UnityEngine;

namespace game
{
    /// <summary>
    /// Железная дорога: с началом уровня её поезда трогаются
    /// </summary>
    public class Railroad : MonoBehaviour
    {
        public void OnLevelStart()
        {
            foreach (var train in GetComponentsInChildren<Train>())
                train.IsMoving = true;
        }
    }

    public class Train : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public bool IsMoving;
        public float speed { get { return IsMoving ? maxSpeed : 0; } }
    }
}
