/*
 * Inspector-ready listener that answers VoidEvent assets through a UnityVoidEvent response.
 */
using VelbeRa.EventSystem.Events;
using VelbeRa.EventSystem.Structs;
using VelbeRa.EventSystem.UnityEvents;

namespace VelbeRa.EventSystem.Listeners
{
    public class VoidListener : BaseGameEventListener<Struct_Void, VoidEvent, UnityVoidEvent>
    {
    }
}
