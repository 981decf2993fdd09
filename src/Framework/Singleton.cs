/*
 * Gives each subclass T one static instance: the first to run Awake claims it, and later ones
 * destroy only their own component, leaving their GameObject in place.
 */
using UnityEngine;

namespace Framework
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = GetComponent<T>();
            }
            else
            {
                Destroy(this);
            }
        }
    }
}
