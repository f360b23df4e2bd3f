// Stand-in for Slate's DirectorCamera (Slate cutscene sequencer: plain component; the game reads its transform).
using UnityEngine;

namespace Slate
{
    /// <summary>The camera rig that cutscenes move.</summary>
    public class DirectorCamera : MonoBehaviour { }
}
