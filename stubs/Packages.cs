// Stand-in for the asset packages that src/ names (UnityStandardAssets.CrossPlatformInput, VFX_Ball) and for Unity namespaces named only in a using, written for this project's calls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Virtual buttons, pressed and released by the package's touch controls.</summary>
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, int> pressedFrame = new Dictionary<string, int>();
        static readonly HashSet<string> held = new HashSet<string>();

        /// <summary>True in the frame after the button was pressed.</summary>
        public static bool GetButtonDown(string name) => pressedFrame.TryGetValue(name, out int frame) && frame == Time.frameCount;

        public static void SetButtonDown(string name)
        {
            if (held.Add(name)) pressedFrame[name] = Time.frameCount + 1;
        }

        public static void SetButtonUp(string name) => held.Remove(name);

        internal static void Clear() { pressedFrame.Clear(); held.Clear(); }
    }
}

namespace VFX_Ball { internal class Placeholder { } }
namespace UnityEngine.Events { internal class Placeholder { } }
namespace UnityEngine.Animations { internal class Placeholder { } }
namespace UnityEngine.Playables { internal class Placeholder { } }
