/*
 * Event channel with no real payload; Raise() sends a default Struct_Void to every registered
 * listener.
 */
using VelbeRa.EventSystem.Structs;
using UnityEngine;

namespace VelbeRa.EventSystem.Events
{
    [CreateAssetMenu(fileName = "New Void Event", menuName = "Game Events/Void Event")]
    public class VoidEvent : BaseGameEvent<Struct_Void>
    {
        public void Raise()
        {
            Raise(default);
        }
    }
}
