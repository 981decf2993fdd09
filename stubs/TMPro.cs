// Stand-in for TextMesh Pro (TMPro): a UI text that keeps its string. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
