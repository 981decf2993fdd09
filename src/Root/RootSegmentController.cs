/*
 * Builds one root segment as a LineRenderer path. Each added vertex also spawns a collider piece
 * as a child, GetLength sums the path, and CloseSegment animates the end width back to the start
 * width.
 */
using DG.Tweening;
using UnityEngine;

namespace Root
{
    [RequireComponent(typeof(LineRenderer))]
    public class RootSegmentController : MonoBehaviour
    {
        [SerializeField] private float m_ZOffset = -0.1f;
        [SerializeField] private LineColliderSegment m_LineColliderSegmentPrefab;
        [SerializeField] private float m_TweenBackTime = 0.2f;
        private LineRenderer m_SegmentLineRenderer;

        public LineRenderer segmentLineRenderer => m_SegmentLineRenderer;
        
        private void Awake()
        {
            m_SegmentLineRenderer = GetComponent<LineRenderer>();
        }

        public void AddLineRendererVertex(Vector2 position, float zAngle)
        {
            // Grows the vertex count by one and writes the new last vertex; z is forced to
            // m_ZOffset for every vertex.
            m_SegmentLineRenderer.positionCount++;
            Vector3 pos3d = new Vector3(position.x, position.y, m_ZOffset);
            m_SegmentLineRenderer.SetPosition(m_SegmentLineRenderer.positionCount - 1, pos3d);
            Instantiate(m_LineColliderSegmentPrefab, pos3d, Quaternion.Euler(0, 0, zAngle), transform);
        }

        public void CloseSegment()
        {
            // Tweens endWidth to startWidth over m_TweenBackTime; InOutBack overshoots past the
            // target before settling.
            DOVirtual.Float(m_SegmentLineRenderer.endWidth, m_SegmentLineRenderer.startWidth, m_TweenBackTime, (value) =>
            {
                m_SegmentLineRenderer.endWidth = value;
            }).SetEase(Ease.InOutBack);
        }

        public float GetLength()
        {
            float length = 0;

            Vector3[] positions = new Vector3[m_SegmentLineRenderer.positionCount];
            m_SegmentLineRenderer.GetPositions(positions);

            // Sums the distances between consecutive vertices, so zero or one vertex gives 0;
            // vertices (0,0), (3,4), (3,10) give 5 + 6 = 11.
            for(int i = 1; i < positions.Length; i++)
            {
                 length += Vector3.Distance(positions[i - 1], positions[i]);
            }

            return length;
        }
    }
}
