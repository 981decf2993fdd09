/*
 * Serializable concrete UnityEvent taking a Struct_Void, usable as a serialized field.
 */
using System;
using VelbeRa.EventSystem.Structs;
using UnityEngine.Events;

namespace VelbeRa.EventSystem.UnityEvents
{
    [Serializable]
    public class UnityVoidEvent : UnityEvent<Struct_Void>
    {
        
    }
}
