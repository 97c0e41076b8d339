#if ENABLE_INPUT_SYSTEM
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Samples.MobileInput
{
    /// <summary>
    /// Used by the mobile input sample to turn off auto-switching of control schemes.
    /// </summary>
    public class MobileDisableAutoSwitchControls : MonoBehaviour
    {
    }
}
#endif
