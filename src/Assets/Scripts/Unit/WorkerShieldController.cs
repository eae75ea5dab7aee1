/*
 * Declares a component with no members or behavior.
 */
using UnityEngine;

namespace game
{
    public class WorkerShieldController : MonoBehaviour
    {

    }
}
