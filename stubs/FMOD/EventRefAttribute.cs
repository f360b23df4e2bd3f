// Stand-in for FMODUnity's EventRef attribute (marks a string field that holds an FMOD event path; a plain attribute here).
using System;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute
    {
    }
}
