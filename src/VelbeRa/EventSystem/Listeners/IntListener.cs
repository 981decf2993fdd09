/*
 * Inspector-ready listener that answers IntEvent assets through a UnityIntEvent.
 */
using VelbeRa.EventSystem.Events;
using VelbeRa.EventSystem.UnityEvents;

namespace VelbeRa.EventSystem.Listeners
{
    public class IntListener : BaseGameEventListener<int, IntEvent, UnityIntEvent>
    {
    }
}
