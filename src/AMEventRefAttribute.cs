using System;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// Marks a string field of the AM audio clips as an FMOD event path, as EventRef does for FMOD's
    /// own fields, so the inspector offers the event browser for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AMEventRefAttribute : PropertyAttribute
    {
    }
}
