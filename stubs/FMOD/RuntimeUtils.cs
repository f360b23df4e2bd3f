// Stand-in for FMODUnity's RuntimeUtils (conversions from Unity types to FMOD's).
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeUtils
    {
        /// <summary>A position facing world forward with world up, not moving.</summary>
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 pos)
        {
            var attributes = new FMOD.ATTRIBUTES_3D();
            attributes.position = ToFMODVector(pos);
            attributes.forward = ToFMODVector(Vector3.forward);
            attributes.up = ToFMODVector(Vector3.up);
            return attributes;
        }

        private static FMOD.VECTOR ToFMODVector(Vector3 vec)
        {
            return new FMOD.VECTOR { x = vec.x, y = vec.y, z = vec.z };
        }
    }
}
