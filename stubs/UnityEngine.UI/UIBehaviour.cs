// Stand-in for Unity UI's UIBehaviour (the engine is not available here).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
