/*
 * Contract for any object that an event channel calls with the raised value.
 */
namespace VelbeRa.EventSystem.Listeners
{
    public interface IGameEventListener<in T>
    {
        void OnEventRaised(T item);
    }
}
