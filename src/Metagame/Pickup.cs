/*
 * Acts as a trigger collectible: when a collider tagged Player enters, it reports its PickupType
 * to RootManager and destroys its own GameObject. Other colliders are ignored.
 */
using Root;
using UnityEngine;

namespace Metagame
{
    public class Pickup : MonoBehaviour
    {
        [SerializeField] private PickupType m_Type;
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }
            
            RootManager.instance.HandlePickup(m_Type);
            Destroy(gameObject);
        }
    }

    public enum PickupType
    {
        Distance,
        Node,
    }
}
