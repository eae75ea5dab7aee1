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
                train.speed = train.maxSpeed;
        }
    }

    public class Train : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public float speed;
    }
}
