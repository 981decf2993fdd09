/*
 * Drives the player's Rigidbody2D according to a movement state set by RootManager. In Moving it
 * pushes the body forward at a fixed speed and steers with angular velocity; in Rotate it turns
 * the transform in place; Idle and GameOver apply no input. Touching a Line-tagged trigger while
 * moving calls RootManager.DebugDie, except during the invincibility window that each
 * StartMovement opens. Steering is read from this component's own PlayerControlls instance.
 */
using VelbeRa.EventSystem.Events;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Root
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class RootMovement : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private GameObject m_DirectionIndicator;

        [Header("Parameter")]
        [SerializeField] private float m_SteeringSpeed;
        [SerializeField] private float m_RotationSpeed;
        [SerializeField] private float m_MovementSpeed;
        [SerializeField] private float m_InvicibleTime;

        [Header("Events")]
        [SerializeField] private UnityEvent m_OnPlayerStartsMoving;

        private PlayerControlls m_PlayerControlls;
        private PlayerMovementState m_CurrentMovementState;
        private Rigidbody2D m_Rigidbody;
        private Vector2 m_CurrentSteeringInput;
        private float m_InvincibleAcc = 0;
        private bool m_IsInvincible = false;

        public PlayerMovementState currentMovementState => m_CurrentMovementState;

        private void OnEnable()
        {
            m_PlayerControlls.Enable();
        }

        private void OnDisable()
        {
            m_PlayerControlls.Disable();
        }

        private void Awake()
        {
            m_PlayerControlls = new PlayerControlls();
            m_Rigidbody = GetComponent<Rigidbody2D>();
        }

        public void StartMovement()
        {
            // Each start turns on invincibility and shifts the body 0.15 units along its up axis,
            // so Line triggers touched in the first m_InvicibleTime seconds are ignored.
            m_IsInvincible = true;
            transform.position += transform.up * 0.15f;
            m_OnPlayerStartsMoving?.Invoke();
            m_DirectionIndicator.SetActive(false);
            m_CurrentMovementState = PlayerMovementState.Moving;
        }

        public void SetGameOver()
        {
            m_Rigidbody.velocity = Vector2.zero;
            m_CurrentMovementState = PlayerMovementState.GameOver;
        }

        public void ActivatePlayerRotation()
        {
            m_CurrentMovementState = PlayerMovementState.Rotate;
            m_DirectionIndicator.SetActive(true);
            m_Rigidbody.velocity = Vector2.zero;
        }

        private void Update()
        {
            if (m_IsInvincible)
            {
                // The timer runs in every state, including game over, and resets only when it
                // expires, so calling StartMovement during a running window does not extend it.
                m_InvincibleAcc += Time.deltaTime;
                if (m_InvincibleAcc > m_InvicibleTime)
                {
                    m_InvincibleAcc = 0;
                    m_IsInvincible = false;
                }
            }

            if (m_CurrentMovementState == PlayerMovementState.GameOver)
            {
                return;
            }
            
            m_CurrentSteeringInput = m_PlayerControlls.Ingame.Steering.ReadValue<Vector2>();

            if (m_CurrentMovementState == PlayerMovementState.Moving)
            {
                UpdateMovement();
            }
            else if (m_CurrentMovementState == PlayerMovementState.Rotate)
            {
                UpdateRotation();
            }
        }

        private void UpdateRotation()
        {
            // Turns by input times speed times frame time, in degrees: input 1, speed 90 and a
            // 0.02 s frame give 1.8 degrees.
            transform.Rotate(Vector3.forward, m_CurrentSteeringInput.x * m_RotationSpeed * Time.deltaTime);

            // Any input at or below 0.1, negative values included, clears angular velocity left
            // over from steering.
            if (m_CurrentSteeringInput.x <= 0.1f)
            {
                m_Rigidbody.angularVelocity = 0;
            }
        }

        private void UpdateMovement()
        {
            // Velocity is rewritten every frame along the current facing, so speed stays constant
            // and turning comes only from angular velocity.
            m_Rigidbody.velocity = transform.up * m_MovementSpeed;
            m_Rigidbody.angularVelocity = m_CurrentSteeringInput.x * m_SteeringSpeed;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.CompareTag("Line"))
            {
                return;
            }

            if (m_CurrentMovementState != PlayerMovementState.Moving)
            {
                return;
            }

            if (m_IsInvincible)
            {
                return;
            }
            
            RootManager.instance.DebugDie();
        }
    }

    public enum PlayerMovementState
    {
        Idle,
        Rotate,
        Moving,
        GameOver
    }
}
