/*
 * Forwards each InvokeOnAnimationFinished call to the onAnimationFinished delegate, and does
 * nothing when none is assigned.
 */
using System;
using UnityEngine;

namespace Framework
{
    public class AnimationEventHelper : MonoBehaviour
    {
        public Action onAnimationFinished;
    
        public void InvokeOnAnimationFinished()
        {
            onAnimationFinished?.Invoke();
        }
    }
}
