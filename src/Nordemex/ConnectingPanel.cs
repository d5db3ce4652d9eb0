/*
 * A MonoBehaviour with no members, bound by the installer like every scene component.
 */
using UnityEngine;

namespace Template.Nordemex
{
    public class ConnectingPanel : MonoBehaviour
    {
    }
}
