// Stand-in for Unity's Cinemachine and Unity UI packages: not the real ones. src/ names their
// namespaces in using lines and calls nothing in them.
namespace Cinemachine
{
}

namespace UnityEngine.UI
{
}
