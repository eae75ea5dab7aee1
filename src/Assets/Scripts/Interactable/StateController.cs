/*
 * Defines a stage type that starts with empty price and income lists, the per-object stage list
 * with an index into it, and a holder for alternative stages.
 */
using System.Collections.Generic;
using game;
using UnityEngine;

namespace Interactable
{
    /// <summary>Стадия объекта</summary>
    [System.Serializable]
    public class State : Stage
    {
        public string StateName { get { return StageName; } }

        public State()
        {
            Price = new StagePrice();
            Incom = new StageIncom();
        }
    }

    /// <summary>Событие смены стадии</summary>
    public class EventInfo
    {
    }

    /// <summary>
    /// Стадии объекта; до первой стадии текущей нет
    /// </summary>
    public class StateController : MonoBehaviour
    {
        public List<State> States = new List<State>();
        /// <summary>
        /// Starts at -1, so there is no current stage until something advances the index. Any index
        /// outside the list makes CurrentState null instead of throwing.
        /// </summary>
        public int CurrentIndex = -1;

        public List<State> GetStates { get { return States; } }

        public State CurrentState
        {
            get { return CurrentIndex >= 0 && CurrentIndex < States.Count ? States[CurrentIndex] : null; }
        }
    }

    /// <summary>Варианты стадий на выбор</summary>
    public class MultipleStateChoice : MonoBehaviour
    {
        public List<State> Cases = new List<State>();
    }
}
