// Stand-in for UnityEngine.LayerMask (Unity engine maths; no Unity available here).
using System;

namespace UnityEngine
{
    // Bit mask of layers (bit n set = layer n).
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
