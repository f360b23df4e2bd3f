// Stand-in for Koreographer's SonicBloom.Koreo and SonicBloom.Koreo.Demos namespaces (music-event library: plain).
// The game imports both namespaces but calls none of their members; one type in each lets the imports resolve.
using UnityEngine;

namespace SonicBloom.Koreo
{
    /// <summary>The music-event dispatcher component.</summary>
    public class Koreographer : MonoBehaviour { }
}

namespace SonicBloom.Koreo.Demos
{
    /// <summary>The rhythm-game demo's controller component.</summary>
    public class RhythmGameController : MonoBehaviour { }
}
