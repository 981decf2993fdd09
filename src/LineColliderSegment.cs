/*
 * Enables a 2D box collider once more than m_AttackTime seconds have built up, counted from frame
 * deltas, and then turns itself off.
 */
using DG.Tweening;
using UnityEngine;

public class LineColliderSegment : MonoBehaviour
{
    [SerializeField] private float m_AttackTime;
    [SerializeField] private BoxCollider2D m_BoxCollider2D;

    private bool m_IsSleeping = true;
    private float m_SleepingAcc = 0;

    // Update is called once per frame
    void Update()
    {
        if (m_IsSleeping)
        {
            m_SleepingAcc += Time.deltaTime;
            if(m_SleepingAcc > m_AttackTime)
            {
                m_IsSleeping = false;
                m_BoxCollider2D.enabled = true;
                // Disabling the component stops its Update calls, so the switch happens only once.
                this.enabled = false;
            }
        }
    }
}
