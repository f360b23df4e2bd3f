// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI: finds graphics under the pointer; no pointer exists here, so a plain holder).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }
}
