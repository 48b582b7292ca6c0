using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput {
    /// <summary>
    /// Two buttons with the same axisName drive one shared virtual axis. Whichever is enabled first
    /// creates and registers it.
    /// </summary>
    public class AxisTouchButtonNGUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        // designed to work in a pair with another axis touch button
        // (typically with one having -1 and one having 1 axisValues)
        public string axisName = "Horizontal";  // The name of the axis
        public float axisValue = 1;             // The axis that the value has
        public float responseSpeed = 3;         // The speed at which the axis touch button responds
        public float returnToCentreSpeed = 3;   // The speed at which the button will return to its centre
        
        AxisTouchButtonNGUI m_PairedWith; // Which button this one is paired with
        CrossPlatformInputManager.VirtualAxis m_Axis; // A reference to the virtual axis as it is in the cross platform input
        

        void OnEnable() {
            // if the axis doesn't already exist create a new one in cross platform input
            if (!CrossPlatformInputManager.AxisExists(axisName)) {
                m_Axis = new CrossPlatformInputManager.VirtualAxis(axisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_Axis);
            }
            else {
                m_Axis = CrossPlatformInputManager.VirtualAxisReference(axisName);
            }
            // The partner may not be enabled yet, so Move searches again on the next press.
            FindPairedButton();
        }


        void FindPairedButton() {
            // find the other button with which this one should be paired (a button with the same axis name)
            var otherAxisButtons = FindObjectsOfType(typeof(AxisTouchButtonNGUI)) as AxisTouchButtonNGUI[];

            // If several buttons share the axis name, the last one found is kept.
            if (otherAxisButtons != null) {
                for (int i = 0; i < otherAxisButtons.Length; i++) {
                    if (otherAxisButtons[i].axisName == axisName && otherAxisButtons[i] != this) {
                        m_PairedWith = otherAxisButtons[i];
                    }
                }
            }
        }


        void OnDisable() {
            // The object is disabled so remove it from the cross platform input system, unless the
            // paired button still drives the shared axis
            if (m_PairedWith == null || !m_PairedWith.isActiveAndEnabled) m_Axis.Remove();
        }

        // are called when the buttons are pressed
        public void OnPointerDown(PointerEventData data) {
            Move();
        }
        public void OnPointerUp(PointerEventData data){
            Stop();
        }


        /// <summary>
        /// NGUI press events arrive here, next to the EventSystem handlers above.
        /// </summary>
        void OnPress(bool isPress){
            if (isPress) Move();
            else Stop();
        }

        // does the actual work of updating the axis in cross platform input
        void Move() {
            // If the paired button hasn't been setup, make sure it is!
            if (m_PairedWith == null) {
                FindPairedButton();
            }

            // Each call moves the axis by at most responseSpeed × deltaTime toward axisValue. For
            // example, 3 × 0.02 = 0.06.
            m_Axis.Update(Mathf.MoveTowards(m_Axis.GetValue, axisValue, responseSpeed * Time.deltaTime));            
        }


        void Stop() {
            // update the axis to record that the button has returned to centre
            m_Axis.Update( Mathf.MoveTowards(m_Axis.GetValue, 0, returnToCentreSpeed*Time.deltaTime));
        }
    }
}
