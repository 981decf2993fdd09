/*
 * Asset type for an event channel that carries a float value.
 */
using UnityEngine;

namespace VelbeRa.EventSystem.Events
{
    [CreateAssetMenu(fileName = "New Float Event", menuName = "Game Events/Float Event")]
    public class FloatEvent : BaseGameEvent<float>
    {
    }
}
