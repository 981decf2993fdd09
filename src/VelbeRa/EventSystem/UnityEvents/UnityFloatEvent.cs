/*
 * Serializable concrete UnityEvent taking a float, usable as a serialized field.
 */
using System;
using UnityEngine.Events;

namespace VelbeRa.EventSystem.UnityEvents
{
    [Serializable]
    public class UnityFloatEvent : UnityEvent<float>
    {
        
    }
}
