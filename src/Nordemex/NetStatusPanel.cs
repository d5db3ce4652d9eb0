/*
 * A panel exposing retry and logout buttons; Show toggles its GameObject, and no listeners are
 * attached here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Template.Nordemex
{
    public class NetStatusPanel : MonoBehaviour
    {
        public Button retryNetworkButton;
        public Button logoutNetworkButton;

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
