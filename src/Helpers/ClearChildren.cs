/*
 * Destroys every child object. Destroy waits until the end of the frame, so the loop still sees
 * all the children.
 */
using UnityEngine;

namespace Template.Helpers
{
    public class ClearChildren : MonoBehaviour
    {
        public void Clear()
        {
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
