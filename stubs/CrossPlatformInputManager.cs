// Stand-in for the standard assets' CrossPlatformInputManager (no registry serves it), written from
// its callers: named virtual axes that the touch buttons register and update and the game reads.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput {
    public static class CrossPlatformInputManager {
        static Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static bool AxisExists(string name) {
            return axes.ContainsKey(name);
        }

        public static void RegisterVirtualAxis(VirtualAxis axis) {
            axes[axis.name] = axis;
        }

        public static VirtualAxis VirtualAxisReference(string name) {
            return axes[name];
        }

        /// <summary>
        /// The registered axis's value, 0 when none of that name is registered.
        /// </summary>
        public static float GetAxis(string name) {
            VirtualAxis axis;
            return axes.TryGetValue(name, out axis) ? axis.GetValue : 0f;
        }

        public class VirtualAxis {
            public string name { get; private set; }
            float value;

            public VirtualAxis(string name) {
                this.name = name;
            }

            public float GetValue {
                get { return value; }
            }

            public void Update(float value) {
                this.value = value;
            }

            // Removing an axis that is no longer registered does nothing.
            public void Remove() {
                VirtualAxis registered;
                if (axes.TryGetValue(name, out registered) && registered == this) {
                    axes.Remove(name);
                }
            }
        }
    }
}
