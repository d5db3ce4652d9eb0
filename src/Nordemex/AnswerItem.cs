/*
 * Drives one answer button: it holds the displayed text and a correctness flag, and fades the
 * button image and text in or out together. Hiding fades the alpha first and schedules DeActivate
 * after the fade, so the object turns inactive only once it is faded. Showing cancels any pending
 * DeActivate before fading back in. On Start, any reference left empty in the Inspector is filled
 * from the object's children.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Template.Helpers;

namespace Template.Nordemex
{
    public class AnswerItem : MonoBehaviour
    {
        #region GameObjects

        public Button answerButton;
        public TextMeshProUGUI answerTxt;
        /// <summary>
        /// Set only through UpdateAnswer here, alongside the text, so the flag and the displayed
        /// answer stay paired.
        /// </summary>
        [HideInInspector] public bool isCorrect;

        #endregion 

        #region Construction, Setup

        #region Injected

        private AnimHelper animHelper;
        #endregion

        [Inject] public void Construct(AnimHelper animHelper)
        {
            this.animHelper = animHelper;
        }

        private void Start()
        {           
            CheckReferences();
        }

        public void Show(bool enable, float fadeDuration = 0f)
        {
            if (enable)
            {
                // Without this, a hide followed quickly by a show would let the earlier scheduled
                // DeActivate switch the item off after it reappeared.
                CancelInvoke("DeActivate");
                gameObject.SetActive(enable);
                if (answerButton != null) answerButton.image.CrossFadeAlphaFixed(1f, fadeDuration, true);
                if (answerTxt != null) answerTxt.CrossFadeAlphaFixed(1f, fadeDuration, true);
            }
            else
            {
                if (answerButton != null) answerButton.image.CrossFadeAlphaFixed(0f, fadeDuration, true);
                if (answerTxt != null) answerTxt.CrossFadeAlphaFixed(0f, fadeDuration, true);
                // Deactivation waits fadeDuration seconds so the fade-out can play before
                // SetActive(false) hides it.
                Invoke("DeActivate", fadeDuration);
            }
        }

        public void DeActivate()
        {
            gameObject.SetActive(false);
        }

        public void SetInteraction(bool enable)
        {
            if (answerButton != null) answerButton.interactable = enable;
        }

        public void UpdateAnswer(string txt, bool isCorrect)
        {
            Tools.UpdateText(answerTxt, txt);
            this.isCorrect = isCorrect;
        }
        #endregion

        #region Conversion

        public override string ToString()
        {
            // Conversion to string yields the displayed answer text.
            return answerTxt.text;
        }
        #endregion

        private void CheckReferences()
        {                                 
            // References assigned in the Inspector win; only empty ones are looked up, taking the
            // first matching component on this object or its children.
            if (answerButton == null)           answerButton = GetComponentInChildren<Button>();
            if (answerTxt == null)              answerTxt = GetComponentInChildren<TextMeshProUGUI>();
        }
    }
}
