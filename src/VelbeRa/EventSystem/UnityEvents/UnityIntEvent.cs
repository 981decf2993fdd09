/*
 * Serializable concrete UnityEvent taking an int, usable as a serialized field.
 */
using System;
using UnityEngine.Events;

namespace VelbeRa.EventSystem.UnityEvents
{
    [Serializable]
    public class UnityIntEvent : UnityEvent<int>
    {
        
    }
}
