// Stand-in for TextMesh Pro (TMPro): the world-space text component keeps its text and colour; it
// draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
