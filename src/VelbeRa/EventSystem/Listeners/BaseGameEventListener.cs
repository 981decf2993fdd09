/*
 * Connects an event channel asset to a UnityEvent response set in the Inspector. The component
 * registers while enabled, and each Raise invokes the response with the raised value.
 */
using VelbeRa.EventSystem.Events;
using UnityEngine;
using UnityEngine.Events;

namespace VelbeRa.EventSystem.Listeners
{
    public abstract class BaseGameEventListener<T, E, UER> : MonoBehaviour, IGameEventListener<T> where E : BaseGameEvent<T>
        where UER : UnityEvent<T>
    {
        [SerializeField]
        private E gameEvent;
        public E GameEvent {
            get {
                return gameEvent;
            }
            set {
                gameEvent = value;
            }
        }

        [SerializeField]
        private UER unityEventResponse;
        public UER UnityEventResponse {
            get {
                return unityEventResponse;
            }
            set {
                unityEventResponse = value;
            }
        }

        private void OnEnable()
        {
            // With no event assigned, enabling and disabling do nothing. Registration happens only
            // here, so a GameEvent assigned later takes effect at the next enable.
            if (gameEvent == null)
                return;
			
            GameEvent.RegisterListener(this);
        }

        private void OnDisable()
        {
            if (gameEvent == null)
                return;
			
            GameEvent.UnregisterListener(this);
        }

        public void OnEventRaised(T item)
        {
            unityEventResponse?.Invoke(item);
        }
    }
}
