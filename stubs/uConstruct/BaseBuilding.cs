// Stands in for BaseBuilding of the uConstruct building-system add-on: the script on a
// building. A plain stand-in.
using UnityEngine;

namespace uConstruct
{
    public class BaseBuilding : MonoBehaviour
    {
    }
}
