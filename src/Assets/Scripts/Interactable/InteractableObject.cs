/*
 * Ties a level object's stages to the waypoint graph and the level controller. Awake caches the
 * sibling StateController and BuildingWorkerController. OnLevelStart registers the object on its
 * nearest waypoint, where the CWaypoints reachability walk reads its DangerWeight. StageProgress
 * advances the stage, raises OnStateChange and notifies the level controller when one exists.
 */
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>
    /// Объект уровня со стадиями (постройка, ресурс и т.п.)
    /// </summary>
    public class InteractableObject : MonoBehaviour
    {
        public string Name;
        public int DangerWeight;
        public UnityEvent<EventInfo> OnStateChange = new UnityEvent<EventInfo>();

        public bool IsAlarm { get; private set; }
        public Point PlacePos { get; private set; }
        public StateController stateController { get; private set; }
        public BuildingWorkerController workerController { get; private set; }

        public State CurrentState { get { return stateController.CurrentState; } }

        void Awake()
        {
            stateController = GetComponent<StateController>();
            workerController = GetComponent<BuildingWorkerController>();
        }

        /// <summary>
        /// Занимает ближайшую точку пути
        /// </summary>
        public void OnLevelStart()
        {
            // This needs CWaypoints.Instance to be set, which its Awake does. An empty point list
            // gives a null PlacePos.
            PlacePos = CWaypoints.Instance.GetNearestPoint(transform.position);
            PlacePos.objects.Add(this);
        }

        /// <summary>
        /// Переводит объект на count стадий вперёд
        /// </summary>
        public void StageProgress(int count)
        {
            // The index is capped at the last stage. For example, from index -1 with three stages,
            // count 5 gives min(4, 2) = 2.
            stateController.CurrentIndex = Mathf.Min(stateController.CurrentIndex + count, stateController.GetStates.Count - 1);
            OnStateChange.Invoke(new EventInfo());
            if (CLevelController.Instance)
                CLevelController.Instance.OnObjectStageChange(this);
        }

        public void StartAlarm()
        {
            IsAlarm = true;
        }
    }
}
