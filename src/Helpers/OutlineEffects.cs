/*
 * Makes a UI Outline pulse by recomputing its alpha every frame from the global time while the
 * component is enabled and active is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class OutlineEffects : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public float fadeSpeed;

            public float minAlpha;
            public float maxAlpha;
        }

        public Outline outline;

        public Settings settings;

        /// <summary>
        /// Separate from isOn, which follows OnEnable and OnDisable; Update needs both.
        /// </summary>
        public bool active;

        public bool isOn;

        public void OnEnable()
        {
            if (outline == null)
            {
                outline = GetComponentInChildren<Outline>();
            }

            isOn = true;
        }

        public void Update()
        {
            if (gameObject.activeSelf && active && isOn)
            {
                UpdateOutlineAlpha(Time.time * settings.fadeSpeed);
            }
        }

        private void UpdateOutlineAlpha(float value)
        {
            // Alpha is minAlpha, clamped to 0..1, plus a PingPong between 0 and maxAlpha. With
            // minAlpha 0.2, maxAlpha 0.5 and fadeSpeed 1, time 0.5 gives 0.7 and time 1.0 gives
            // 0.2.
            float alpha = Mathf.Clamp(settings.minAlpha, 0.0f, 1f) + Mathf.PingPong(value, settings.maxAlpha);

            // update alpha level of outline
            if (outline != null)
            {
                outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, alpha);
            }
        }

        public void OnDisable()
        {
            isOn = false;
        }
    }
}
