/*
 * Gives the direction of one node selection step; RootManager wraps around at both ends.
 */
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

namespace Root
{
    public enum SelectDirection
    {
        Left,
        Right
    }
}
