/*
 * Contract for a type that exposes an IsEntered flag and two settable UnityEvents, one for enter
 * and one for exit.
 */
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    public interface IEnterState
    {
        UnityEvent OnEnterEvent { get; set; }
        UnityEvent OnExitEvent { get; set; }
        bool IsEntered { get; set; }
    }
}
