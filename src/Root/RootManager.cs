/*
 * Runs the root-growing game loop as a state machine over RootState. StartSession moves from Idle
 * to Moving. While moving, Update samples the player position into the active segment and ends the
 * run once that segment reaches the shared length cap. The action input places a node (Moving to
 * Rotation), or from Rotation or NodeSelection grows a new segment out of the selected node.
 * DebugDie, also called by RootMovement on a line hit, drops full nodes and then either respawns
 * at the first remaining node in NodeSelection or enters GameOver, where Restart reloads the
 * scene. Pickups raise the node count or the length cap.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Metagame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Root
{
    public class RootManager : Framework.Singleton<RootManager>
    {
        [Header("References")]
        [SerializeField] private CameraZoom m_Zoom;
        [SerializeField] private MetaLevel _metaLevel;
        [SerializeField] private RootSegmentController m_RootSegmentPrefab;
        [SerializeField] private Node m_NodePrefab;
        [SerializeField] private Transform m_NodeParent;
        [SerializeField] private Transform m_SegmentParent;
        [SerializeField] private Transform m_PlayerTransform;
        [SerializeField] private RootMovement m_PlayerMovement;

        [Header("Parameter")]
        [SerializeField] private float m_MaxSegmentLength;
        [SerializeField] private float m_StartingSegmentLength;
        [SerializeField] private float m_SegmentIncreasePerPickup;
        [SerializeField] private float m_SegmentSampleTime;
        [SerializeField] private int m_MaxNodeCurrencyAmount;

        [Header("Resources")]
        [SerializeField] private int m_StartNodeResourceAmount;

        [Header("Events")]
        [SerializeField] private UnityEvent m_OnWaterPickup;
        [SerializeField] private UnityEvent m_OnNodePickup;
        [SerializeField] private UnityEvent m_OnPlayerStops;
        
        private List<RootSegmentController> m_AllSegments = new List<RootSegmentController>();

        /// <summary>
        /// Holds the lowest point the player has reached, sampled at the same rate as segment
        /// vertices; together with m_PlayerStartPos it frames the game-over zoom.
        /// </summary>
        private Vector3 m_LowestYWorldPos = Vector3.zero;
        private Vector3 m_PlayerStartPos = Vector3.zero;
        /// <summary>
        /// Holds the nodes the player can respawn on or select, in the order they were spawned. The
        /// list is cleared at session start and pruned of full nodes on each death.
        /// </summary>
        private List<Node> m_CurrentActiveNodes = new List<Node>();
        private PlayerControlls m_PlayerControlls;
        private RootState m_CurrentRootState;
        private RootSegmentController m_ActiveSegmentController;
        public int currNodeResourceAmount => m_CurrNodeResourceAmount;
        public RootState currentRootState => m_CurrentRootState;
        public RootSegmentController activeSegmentController => m_ActiveSegmentController;
        /// <summary>
        /// These delegates are static, so listeners subscribe without a reference to the instance;
        /// onNodeAmountChanged is raised with the new count after every change.
        /// </summary>
        public static Action <int> onNodeAmountChanged;
        public static Action<int> onGameOver;

        public float currSegmentRestLength => m_CurrSegmentRestLength;
        /// <summary>
        /// Maps the length cap to 0..1 of m_MaxSegmentLength, clamped: with a max of 10, a cap of 4
        /// gives 0.4 and a cap of 12 gives 1.
        /// </summary>
        public float segmentProgressVal => Mathf.InverseLerp(0, m_MaxSegmentLength, m_CurrSegmentRestLength);
        /// <summary>
        /// Uses the same mapping for the active segment, whose length is rebuilt from all its
        /// vertices on every read.
        /// </summary>
        public float currSegmentLengthVal => Mathf.InverseLerp(0, m_MaxSegmentLength, m_ActiveSegmentController.GetLength());

        private void OnEnable()
        {
            // Whichever of Awake or OnEnable runs first creates the controls, so both work on the
            // one instance that the input handlers are bound to.
            if (m_PlayerControlls == null)
            {
                m_PlayerControlls = new PlayerControlls();
            }
            m_PlayerControlls.Enable();
        }

        private void OnDisable()
        {
            m_PlayerControlls.Disable();
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_PlayerControlls == null)
            {
                m_PlayerControlls = new PlayerControlls();
            }

            // Each input maps to one entry point; the state checks inside those methods decide
            // whether the input has any effect.
            m_PlayerControlls.Ingame.Action.performed += ctx => PerformAction();
            m_PlayerControlls.Ingame.StartGame.performed += ctx => StartSession();
            m_PlayerControlls.Ingame.Debug_Die.performed += ctx => DebugDie();
            m_PlayerControlls.Ingame.LeftSelect.performed += ctx => Select(SelectDirection.Left);
            m_PlayerControlls.Ingame.RightSelect.performed += ctx => Select(SelectDirection.Right);
            m_PlayerControlls.Ingame.Restart.performed += ctx => TryRestart();
            m_PlayerControlls.Ingame.Debug_LevelUp.performed += ctx => DebugLevelUp();
            
            // Root starts with first segment
            CreateNewRootSegment();
            // The cap is not reset per segment: it is shared by every segment and grows only
            // through DebugLevelUp and Distance pickups.
            m_CurrSegmentRestLength = m_StartingSegmentLength;
        }

        /// <summary>
        /// Has the same effect as a Distance pickup, but without raising m_OnWaterPickup.
        /// </summary>
        private void DebugLevelUp()
        {
            _metaLevel.xpUP();
            m_CurrSegmentRestLength += m_SegmentIncreasePerPickup;
        }

        private void TryRestart()
        {
            if (m_CurrentRootState != RootState.GameOver)
            {
                return;
            }

            // The Restart input works only after game over; reloading the active scene starts the
            // run again from the scene's setup.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        private void Update()
        {
            if (m_ActiveSegmentController == null)
            {
                return;
            }

            // Sampling and the length check run only while RootMovement is Moving, so nothing
            // grows during rotation, node selection or game over.
            if (m_PlayerMovement.currentMovementState != PlayerMovementState.Moving)
            {
                return;
            }

            // This check runs before this frame's sample, so it compares the length as of the last
            // sample. Reaching the cap counts as a death, the same as hitting a line.
            if (m_ActiveSegmentController.GetLength() >= m_CurrSegmentRestLength)
            {
                DebugDie();
                return;
            }

            // The accumulator is reset to zero rather than reduced, so time past the threshold is
            // dropped: with a sample time of 0.1 and 0.016 s frames, the seventh frame reaches
            // 0.112 and samples.
            m_SampleAcc += Time.deltaTime;
            if(m_SampleAcc >= m_SegmentSampleTime)
            {
                m_SampleAcc = 0;
                
                // Only y is compared, but the whole position is kept for the game-over zoom.
                if(m_PlayerTransform.position.y < m_LowestYWorldPos.y)
                {
                    m_LowestYWorldPos = m_PlayerTransform.position;
                }

                // The player's z rotation sets the orientation of the collider piece that the
                // segment spawns at this vertex.
                m_ActiveSegmentController.AddLineRendererVertex(m_PlayerTransform.position, m_PlayerTransform.rotation.eulerAngles.z);

                if(m_SegmentRecentlyCreated == false)
                {
                    return;
                }
                
                // After a segment is created, node anchors are refreshed once, on its second
                // sample; later samples skip this block until the next segment.
                m_SampleCountForSegment++;
                if(m_SampleCountForSegment < 2)
                {
                    return;
                }

                m_SampleCountForSegment = 0;
                TriggerAnchorUpdateForAllNodes();
                m_SegmentRecentlyCreated = false;
            }
        }

        private void TriggerAnchorUpdateForAllNodes()
        {
            foreach(Node node in m_CurrentActiveNodes)
            {
                node.UpdateAnchors();
            }
        }
        
        private float m_SampleAcc = 0;
        private int m_SampleCountForSegment = 0;
        

        private float m_CurrSegmentRestLength = 0;
        /// <summary>
        /// This is called on a line hit, on reaching the length cap and by the debug input. Full
        /// nodes are pruned first, so a node is a respawn point only while it has a free slot.
        /// </summary>
        public void DebugDie()
        {
            UpdateActiveNodes();

            if (m_CurrentActiveNodes.Count == 0)
            {
                m_CurrentRootState = RootState.GameOver;
               // Any exception from the zoom is caught and logged, so game over still stops the
               // player and raises onGameOver.
               try{
                    m_Zoom.ShowTheRoot(m_PlayerStartPos, m_LowestYWorldPos);
                }
                catch{
                    Debug.Log("Zoom Error");
                    }
                m_PlayerMovement.SetGameOver();
                onGameOver?.Invoke(_metaLevel.completePercentage());

                return;
            }

            // Pruning keeps the list order, so index 0 is the earliest spawned node that still has
            // a free slot.
            Node nodeToRespawnOn = m_CurrentActiveNodes[0];
            TeleportPlayerToNode(nodeToRespawnOn);
            m_PlayerMovement.ActivatePlayerRotation();
            m_CurrentRootState = RootState.NodeSelection;
        }

        private void UpdateActiveNodes()
        {
            // Removal runs in a second pass because removing from a List inside its own foreach
            // throws InvalidOperationException.
            List<Node> nodesToRemove = new List<Node>();
            foreach(Node node in m_CurrentActiveNodes)
            {
                if(node.hasNodeFreeSlots == false)
                {
                    nodesToRemove.Add(node);
                }
            }

            foreach(Node node in nodesToRemove)
            {
                m_CurrentActiveNodes.Remove(node);
            }
        }

        private int m_CurrNodeResourceAmount = 0;
        private Node m_CurrentSelectedNode = null;
        private bool m_SegmentRecentlyCreated = false;
        /// <summary>
        /// Moves only the transform and marks the node as selected; the callers set rotation mode
        /// and state.
        /// </summary>
        private void TeleportPlayerToNode(Node node)
        {
            m_PlayerTransform.position = node.transform.position;
            m_CurrentSelectedNode = node;
        }

        private void Select(SelectDirection direction)
        {
            if (m_CurrentRootState != RootState.NodeSelection)
            {
                return;
            }

            // Steps through the nodes with wraparound. With three nodes, Left from 0 goes to 2,
            // Right from 2 goes to 0, and Left from 1 goes to 0. With one node, both directions
            // stay on 0.
            int currentIdx = m_CurrentActiveNodes.IndexOf(m_CurrentSelectedNode);
            int nextIdx = 0;

            if (currentIdx == 0 && direction == SelectDirection.Left)
            {
                nextIdx = m_CurrentActiveNodes.Count - 1;
            }
            else if (currentIdx == m_CurrentActiveNodes.Count - 1 && direction == SelectDirection.Right)
            {
                nextIdx = 0;
            }
            else
            {
                nextIdx = direction == SelectDirection.Left ? currentIdx - 1 : currentIdx + 1;
            }
            
            Node node = m_CurrentActiveNodes[nextIdx];
            TeleportPlayerToNode(node);
        }

        public void StartSession()
        {
            // Valid only from Idle, so StartGame is ignored once a run has begun. The start
            // position is stored for the zoom, and the node count is reset and announced before
            // movement starts.
            if (m_CurrentRootState != RootState.Idle)
            {
                return;
            }
            
            m_CurrentRootState = RootState.Moving;
            m_PlayerStartPos = m_PlayerTransform.position;
            m_CurrentActiveNodes.Clear();
            m_CurrNodeResourceAmount = m_StartNodeResourceAmount;
            onNodeAmountChanged?.Invoke(m_CurrNodeResourceAmount);
            m_PlayerMovement.StartMovement();
        }
        private void PerformAction()
        {
            // While moving, the action places a node. m_OnPlayerStops fires even when no node is
            // left to place; in that case the state stays Moving and the player keeps going.
            if (m_CurrentRootState == RootState.Moving)
            {
                m_OnPlayerStops?.Invoke();
                TrySpawnNode();
                return;
            }

            if (m_CurrentRootState != RootState.Rotation && m_CurrentRootState != RootState.NodeSelection)
            {
                return;
            }

            // The new segment must exist before AddBranchToNode so that activeSegmentController
            // refers to it. m_CurrentSelectedNode is set by this point, because Rotation is
            // entered only through TrySpawnNode and NodeSelection only through DebugDie, and both
            // assign it.
            CreateNewRootSegment();
            m_CurrentSelectedNode.AddBranchToNode(activeSegmentController);
            m_PlayerMovement.StartMovement();
            m_CurrentRootState = RootState.Moving;
        }
        
        private void TrySpawnNode()
        {
            if (m_CurrNodeResourceAmount <= 0)
            {
                return;
            }
            
            // The node is placed at the player's position, and SetupNode receives the segment that
            // is about to be closed.
            Node node = Instantiate(m_NodePrefab, m_PlayerTransform.position, Quaternion.identity, m_NodeParent);
            m_CurrentActiveNodes.Add(node);
            m_CurrentSelectedNode = node;
            m_CurrentSelectedNode.SetupNode(activeSegmentController);
            m_PlayerMovement.ActivatePlayerRotation();
            m_CurrNodeResourceAmount--;
            m_ActiveSegmentController.CloseSegment();
            onNodeAmountChanged?.Invoke(m_CurrNodeResourceAmount);
            m_CurrentRootState = RootState.Rotation;
        }
        
        private void CreateNewRootSegment()
        {
            RootSegmentController segmentController = Instantiate(m_RootSegmentPrefab, m_SegmentParent.position, Quaternion.identity, m_SegmentParent);
            m_AllSegments.Add(segmentController);
            m_ActiveSegmentController = segmentController;
            // Flags the segment so that Update refreshes node anchors once the segment has two
            // samples.
            m_SegmentRecentlyCreated = true;
        }

        public void HandlePickup(PickupType type)
        {
            if (type == PickupType.Node)
            {
                // The count is clamped to 0..m_MaxNodeCurrencyAmount: with a max of 3 and 3 held,
                // it stays 3, but both events still fire.
                m_CurrNodeResourceAmount = Mathf.Clamp(m_CurrNodeResourceAmount + 1, 0, m_MaxNodeCurrencyAmount);
                onNodeAmountChanged?.Invoke(m_CurrNodeResourceAmount);
                m_OnNodePickup?.Invoke();
            }
            else if(type == PickupType.Distance)
            {
                _metaLevel.xpUP();
                // Raises the cap shared by all segments, including the one currently growing, so
                // the current stretch can run longer at once.
                m_CurrSegmentRestLength += m_SegmentIncreasePerPickup;
                m_OnWaterPickup?.Invoke();
            }
        }
    }

    public enum RootState
    {
        Idle,
        Moving,
        NodeSelection,
        Rotation,
        GameOver
    }
}
