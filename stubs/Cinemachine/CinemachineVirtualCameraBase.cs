// Stand-in for Cinemachine 2.x's CinemachineVirtualCameraBase: a virtual camera with a priority; the CinemachineBrain
// puts the real camera at the enabled virtual camera of highest priority (the most recently enabled one among
// equals). Follow and LookAt are the targets it moves with and aims at.
using System;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority = 10;

        [NonSerialized] internal int activationOrder;
        static int activations;

        public string Name => name;

        public abstract Transform Follow { get; set; }
        public abstract Transform LookAt { get; set; }

        protected virtual void OnEnable()
        {
            activationOrder = ++activations;
        }

        /// <summary>Brings the virtual camera's transform to where its pipeline puts it this frame.</summary>
        internal virtual void UpdateCameraState()
        {
        }
    }
}
