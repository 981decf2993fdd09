// Stand-in for Cinemachine: a virtual camera that follows its target's x and y each frame, after
// Update, while Follow is set, and keeps its lens settings.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public LensSettings m_Lens;

        void LateUpdate()
        {
            if (Follow != null)
                transform.position = new Vector3(Follow.position.x, Follow.position.y, transform.position.z);
        }
    }
}
