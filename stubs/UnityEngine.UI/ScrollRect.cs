// Stand-in for Unity UI's ScrollRect (the engine is not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }
}
