// Stand-in for Unity's TextMesh Pro: not the real package, only the members that src/ calls.
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// 3D文字：只有文字内容和启用状态
    /// </summary>
    public class TextMeshPro : Behaviour
    {
        public string text;
    }
}
