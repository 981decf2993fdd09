/*
 * Builds a filled polygon mesh where root segments meet at a node. UpdateAnchors reads the
 * node-side end of each connected segment's LineRenderer and turns it into an anchor with a
 * center, an outward direction and two edge vertices, each half the line width to one side. When
 * the free-slot count is exactly zero, BuildMesh sorts all anchor vertices by angle around the
 * node and fans them into triangles. SetupNode and AddBranchToNode register segments, and
 * UpdateAnchors has to run after segments change for the anchors and mesh to follow them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Root
{
    [System.Serializable]
    public class SegmentAnchor
    {
        public Vector2 centerPosition;
        public Vector2 vertexA;
        public Vector2 vertexB;
        public Vector2 direction;
        public float width;
    }
    
    /// <summary>
    /// Pairs a node-local vertex with its polar angle so that List.Sort orders vertices around the
    /// node.
    /// </summary>
    public class VertexAndAngle : System.IComparable<VertexAndAngle>
    {
        public float angle;
        public Vector2 vertex;

        public int CompareTo(VertexAndAngle obj)
        {
            return angle.CompareTo(obj.angle);
        }
    }
    
    public class Node : MonoBehaviour
    {
        private List<RootSegmentController> m_ConnectedSegments = new List<RootSegmentController>();
        /// <summary>
        /// Only AddBranchToNode decrements this count, and the mesh is built only when it reaches
        /// exactly zero.
        /// </summary>
        [SerializeField] private int m_FreeSlots;
        public int freeSlots => m_FreeSlots;
        public bool hasNodeFreeSlots => freeSlots > 0;
        [SerializeField] private GameObject m_NodeIncompleteObject;
        [SerializeField] private MeshRenderer m_MeshRenderer;
        [SerializeField] private MeshFilter m_MeshFilter;
        /// <summary>
        /// Node-local vertices in angle order, kept after BuildMesh so the gizmos can draw them.
        /// </summary>
        private List<Vector3> m_MeshVertices = new List<Vector3>();
        private Mesh m_CompleteNodeMesh;
        private List<SegmentAnchor> m_SegmentAnchors = new List<SegmentAnchor>();

        /// <summary>
        /// Registers the first segment without using a slot and hides the mesh until the node is
        /// complete.
        /// </summary>
        public void SetupNode(RootSegmentController branchSegment)
        {
            m_ConnectedSegments.Add(branchSegment);
            m_MeshRenderer.enabled = false;
        }
        
        public void AddBranchToNode(RootSegmentController branchSegment)
        {
            m_ConnectedSegments.Add(branchSegment);
            m_FreeSlots = m_FreeSlots - 1;
        }

        /// <summary>
        /// Turns the current anchors into a convex polygon centred on the node, so UpdateAnchors
        /// must fill m_SegmentAnchors first.
        /// </summary>
        private void BuildMesh()
        {
            m_NodeIncompleteObject.SetActive(false);
            m_MeshVertices.Clear();
            
            List<Vector3> segmentVertices = new List<Vector3>();
            
            foreach (var anchor in m_SegmentAnchors)
            {
                segmentVertices.Add(anchor.vertexA);
                segmentVertices.Add(anchor.vertexB);
            }
            
            List<Vector3> localVertices = new List<Vector3>();

            foreach (var vertex in segmentVertices)
            {
                // Vertices are made relative to the node so that Atan2 measures angles around the
                // node rather than the world origin.
                localVertices.Add(vertex - transform.position);
            }
            
            List<VertexAndAngle> vertexAngleAlignment = new List<VertexAndAngle>();
            
            foreach (var tVertex in localVertices)
            {
                VertexAndAngle tVertexAndAngle = new VertexAndAngle();
                tVertexAndAngle.angle = Mathf.Atan2(tVertex.y, tVertex.x);
                tVertexAndAngle.vertex = tVertex;
                vertexAngleAlignment.Add(tVertexAndAngle);
            }
            // Atan2 returns values in (-π, π], so ascending order walks the vertices
            // counterclockwise starting near the negative x axis.
            vertexAngleAlignment.Sort();

            foreach (var tVertexAndAngle in vertexAngleAlignment)
            {
                m_MeshVertices.Add(tVertexAndAngle.vertex);
            }
            
            // A rebuild replaces the mesh, so the previous one is destroyed rather than left behind.
            if (m_CompleteNodeMesh != null)
            {
                Destroy(m_CompleteNodeMesh);
            }
            m_CompleteNodeMesh = new Mesh();

            Vector3[] meshArray = m_MeshVertices.ToArray();

            // A fan from vertex 0 gives n - 2 triangles; for two segments, four vertices give
            // (0,1,2) and (0,2,3), which fills the shape only if it is convex around the node.
            int[] triangles = new int[(meshArray.Length - 2) * 3];
            for (int i = 0; i < meshArray.Length - 2; i++)
            {
                triangles[i * 3] = 0;
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = i + 2;
            }
            
            // Normals array
            Vector3[] normals = new Vector3[m_MeshVertices.Count];
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -Vector3.forward;
            }

            m_CompleteNodeMesh.vertices = meshArray;
            m_CompleteNodeMesh.triangles = triangles;
            m_CompleteNodeMesh.normals = normals;
            m_CompleteNodeMesh.RecalculateNormals();
            
            m_MeshFilter.mesh = m_CompleteNodeMesh;
            m_MeshRenderer.enabled = true;
        }
        
        /// <summary>
        /// Rebuilds every anchor from the segments' current LineRenderer points, skipping segments
        /// with fewer than two points.
        /// </summary>
        public void UpdateAnchors()
        {
            m_SegmentAnchors.Clear();

            foreach (var connectedSegment in m_ConnectedSegments)
            {
                Vector3[] tPositions = new Vector3[connectedSegment.segmentLineRenderer.positionCount];

                if (tPositions.Length < 2)
                {
                    Debug.Log("Segment not long enough to create anchor");
                    continue;
                }
                connectedSegment.segmentLineRenderer.GetPositions(tPositions);

                Vector3 tFirstSegmentPos = tPositions[0];
                Vector3 tLastSegmentPos = tPositions[tPositions.Length - 1];

                // Picks the segment end nearest the node; on a tie the last point is chosen
                // because the comparison is strict.
                int tSelectedPosIdx = Vector3.Distance(transform.position, tFirstSegmentPos) <
                                      Vector3.Distance(transform.position, tLastSegmentPos)
                    ? 0
                    : tPositions.Length - 1;

                var tSegmentAnchor = new SegmentAnchor();
                tSegmentAnchor.centerPosition = tPositions[tSelectedPosIdx];
                // The direction points from the node end one point inward along the line, so it
                // always faces away from the node.
                tSegmentAnchor.direction = tSelectedPosIdx == 0 ? (tPositions[tSelectedPosIdx+1] - tPositions[tSelectedPosIdx]).normalized : (tPositions[tSelectedPosIdx-1] - tPositions[tSelectedPosIdx]).normalized; 
                tSegmentAnchor.width = tSelectedPosIdx == 0
                    ? connectedSegment.segmentLineRenderer.startWidth
                    : connectedSegment.segmentLineRenderer.endWidth;
                // Vector2.Perpendicular rotates 90° counterclockwise; with center (0,0), direction
                // (1,0) and width 0.2, vertexA is (0,0.1) and vertexB is (0,-0.1).
                tSegmentAnchor.vertexA = tSegmentAnchor.centerPosition +
                                         (Vector2.Perpendicular(tSegmentAnchor.direction) *
                                                    (tSegmentAnchor.width / 2f));
                tSegmentAnchor.vertexB = tSegmentAnchor.centerPosition +
                                         (-Vector2.Perpendicular(tSegmentAnchor.direction) *
                                                    (tSegmentAnchor.width / 2f));
                m_SegmentAnchors.Add(tSegmentAnchor);
            }

            // Only a node with exactly zero free slots gets its filled mesh; otherwise the anchors
            // are refreshed without a rebuild.
            if (m_FreeSlots == 0)
            {
                BuildMesh();
            }
        }

        /// <summary>
        /// Editor gizmos: a green sphere and a magenta direction line for each anchor, and the
        /// sorted mesh vertices shaded from white to black by index.
        /// </summary>
        void OnDrawGizmos()
        {
            if(m_SegmentAnchors.Count == 0)
            {
                return;
            }

            foreach (var anchor in m_SegmentAnchors)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(anchor.centerPosition, 0.02f);
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(anchor.centerPosition, anchor.centerPosition + anchor.direction);

                if (m_MeshVertices.Count > 0)
                {
                    for (int i = 0; i < m_MeshVertices.Count; i++)
                    {
                        Gizmos.color = Color.Lerp(Color.white, Color.black, ((float) i / m_MeshVertices.Count));
                        // Vertices are converted back to world space and moved two units along -z
                        // so that they draw in front of the node.
                        Gizmos.DrawSphere(m_MeshVertices[i] + transform.position + Vector3.back * 2, 0.02f);
                    }
                }
            }
        }
    }
}
