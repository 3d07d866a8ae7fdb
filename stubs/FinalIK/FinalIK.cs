// Stands in for Final IK's AimIK and LookAtIK components (inverse kinematics on the character).
// Plain stand-in: no bones are moved; the solver keeps the last IK position it was given.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolver
    {
        public Vector3 IKPosition;

        public void SetIKPosition(Vector3 position)
        {
            IKPosition = position;
        }

        public void Update()
        {
        }
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolver solver = new IKSolver();

        public void Disable()
        {
            enabled = false;
        }
    }

    public class LookAtIK : MonoBehaviour
    {
        public IKSolver solver = new IKSolver();

        public void Disable()
        {
            enabled = false;
        }
    }
}
