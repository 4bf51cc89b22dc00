// Stand-in for the asset packages that src/ names (UnityStandardAssets.CrossPlatformInput, VFX_Ball) and for Unity namespaces named only in a using, written for this project's calls.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => false;
    }
}

namespace VFX_Ball { internal class Placeholder { } }
namespace UnityEngine.Events { internal class Placeholder { } }
namespace UnityEngine.Animations { internal class Placeholder { } }
namespace UnityEngine.Playables { internal class Placeholder { } }
