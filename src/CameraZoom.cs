/*
 * Frames the vertical span between two points by clearing the virtual camera's follow target, then
 * tweening this object's position and the lens orthographic size over three seconds with an
 * out-circ ease. The points and the target are stored so that gizmos can mark them once a zoom has
 * started.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;

public class CameraZoom : MonoBehaviour
{
    [SerializeField] CinemachineVirtualCamera m_VirtualCamera;

    //Debug
    private bool m_ZoomActive = false;
    private Vector3 m_PointHighest;
    private Vector3 m_PointLowest;
    private Vector3 m_TargetPos;

    public void ShowTheRoot(Vector2 pointHighest, Vector2 pointLowest)
    {
        m_PointHighest = pointHighest;
        m_PointLowest = pointLowest;
        m_ZoomActive = true;
        m_VirtualCamera.Follow = null;
        //Pos
        float posY = pointHighest.y - (Vector2.Distance(new Vector2(0, m_PointLowest.y), new Vector2(0, m_PointHighest.y)) / 2);
        float distance = Vector3.Distance(pointHighest, pointLowest);
        m_TargetPos = new Vector3(0, posY, transform.position.z);
        transform.DOMove(m_TargetPos, 3).SetEase(Ease.OutCirc);
        //Size
        float startSize = m_VirtualCamera.m_Lens.OrthographicSize;
        // Orthographic size is half the view height, so half the distance times 1.15 fits both
        // points with some margin: a distance of 8 gives 4.6.
        float finalSize = (distance * 0.5f) * 1.15f;
        DOVirtual.Float(startSize, finalSize, 3f, value =>
        {
            m_VirtualCamera.m_Lens.OrthographicSize = value;
        }).SetEase(Ease.OutCirc);
    }

    private void OnDrawGizmos()
    {
        if (m_ZoomActive)
        {
            //Lowest
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(m_PointLowest, 1);
            //Highest
            Gizmos.DrawSphere(m_PointHighest, 1);
            //Middle
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(m_TargetPos, 1);
        }
    }


}
