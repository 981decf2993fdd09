// Stand-in for Unity's UI packages (UnityEngine.UI, and UnityEngine.UIElements as a namespace only):
// an Image keeps its fill amount within 0..1, as Unity's does. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float m_FillAmount = 1;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}

namespace UnityEngine.UIElements
{
}
