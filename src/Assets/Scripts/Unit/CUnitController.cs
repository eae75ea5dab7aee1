/*
 * When LevelStart runs, collects the level's heroes and the waypoint nearest this object's own
 * position. GetHero returns the first hero of a type, or null if there is none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Герои уровня; сам контроллер стоит у двери
    /// </summary>
    public class CUnitController : MonoBehaviour
    {
        public static CUnitController Instance { get; private set; }

        public Point place_pos { get; private set; }
        public Vector3 DoorPosition { get { return transform.position; } }

        readonly List<CHero> heroes = new List<CHero>();

        void Awake()
        {
            Instance = this;
        }

        public void LevelStart()
        {
            // AddRange appends, so a second LevelStart lists each hero twice, and SpeedUpByPercent
            // would then scale those heroes twice.
            heroes.AddRange(FindObjectsOfType<CHero>());
            place_pos = CWaypoints.Instance.GetNearestPoint(DoorPosition);
        }

        public CHero GetHero(E_PEOPLE_TYPE type)
        {
            return heroes.Find(h => h.hero_type == type);
        }

        public void SpeedUpByPercent(int percent)
        {
            // Increases compound, so 20 percent applied twice turns a speed of 1 into 1.44.
            heroes.ForEach(h => h.speed *= 1f + percent / 100f);
        }
    }
}
