// Stand-in for WildTangent's WTManager (outside code no registry serves): an empty component.
using UnityEngine;

namespace UnityWT
{
    public class WTManager : MonoBehaviour
    {
    }
}
