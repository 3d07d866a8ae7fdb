// Stands in for Final IK's AimIK and LookAtIK components (inverse kinematics on the character).
// Plain stand-in: no bones are moved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolver
    {
        public void SetIKPosition(Vector3 position)
        {
        }

        public void Update()
        {
        }
    }

    public class IK : MonoBehaviour
    {
        public IKSolver solver = new IKSolver();

        public void Disable()
        {
            enabled = false;
        }
    }

    public class AimIK : IK
    {
    }

    public class LookAtIK : IK
    {
    }
}
