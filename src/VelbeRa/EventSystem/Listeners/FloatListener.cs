/*
 * Inspector-ready listener that answers FloatEvent assets through a UnityFloatEvent.
 */
using VelbeRa.EventSystem.Events;
using VelbeRa.EventSystem.UnityEvents;

namespace VelbeRa.EventSystem.Listeners
{
    public class FloatListener : BaseGameEventListener<float, FloatEvent, UnityFloatEvent>
    {
    }
}
