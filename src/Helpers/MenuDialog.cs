using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Template.Helpers
{
    public class MenuDialog : MonoBehaviour
    {
        [System.Serializable]
        public class Settings : Info
        {
            public List<string> dialogSteps = new List<string>();
        }

        public TextMeshProUGUI dialogTxt;

        /// <summary>
        /// Shows the dialog of a panel at its first step
        /// </summary>
        public void Init(MenuPanel menuPanel, Settings settings)
        {
            gameObject.SetActive(true);

            Tools.UpdateText(dialogTxt, settings.dialogSteps[0]);
        }
    }
}
