/*
 * Asset type for an event channel that carries an int value.
 */
using UnityEngine;

namespace VelbeRa.EventSystem.Events
{
    [CreateAssetMenu(fileName = "New Int Event", menuName = "Game Events/Int Event")]
    public class IntEvent : BaseGameEvent<int>
    {
    }
}
