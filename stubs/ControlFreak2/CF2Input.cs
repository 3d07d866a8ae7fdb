// Stands in for Control Freak 2's input layer (CF2Input, CFCursor), a touch-controls add-on.
// Plain stand-in: every call hands on to the engine's Input and Cursor.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static Vector3 mousePosition
        {
            get { return Input.mousePosition; }
        }

        public static bool GetKey(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Input.GetKeyUp(key);
        }

        /// <summary>
        /// Touch sticks of a Control Freak 2 rig never feed this axis, unlike the real CF2Input,
        /// which reads its active rig.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return Input.GetAxis(axisName);
        }

        public static bool GetMouseButton(int button)
        {
            return Input.GetMouseButton(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }
    }

    public static class CFCursor
    {
        public static CursorLockMode lockState
        {
            get { return Cursor.lockState; }
            set { Cursor.lockState = value; }
        }

        public static bool visible
        {
            get { return Cursor.visible; }
            set { Cursor.visible = value; }
        }
    }
}
