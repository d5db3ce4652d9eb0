/*
 * Counts a millisecond total down each frame and shows the whole seconds left.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Template.Helpers
{
    /// <summary>
    /// Counts totalTime (ms) down while started; at zero onTimeUp is invoked
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public int totalTime;
        public bool timerOn;

        public TextMeshProUGUI timerTxt;

        public UnityEvent onTimeUp = new UnityEvent();

        private float remainingTime;
        private bool running;
        private bool paused;

        public void Reset()
        {
            // Must run before StartTimer. Otherwise remainingTime is 0 or a leftover value, and a
            // 0 makes the first running frame raise onTimeUp at once.
            remainingTime = totalTime;
            running = false;
            paused = false;
        }

        public void Activate(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void StartTimer()
        {
            running = true;
        }

        public void Pause(bool paused)
        {
            this.paused = paused;
        }

        public void Stop()
        {
            running = false;
        }

        public int ReturnTimer()
        {
            return (int)remainingTime;
        }

        private void Update()
        {
            // timerOn gates all counting. Pause leaves running set, so counting resumes where it
            // stopped.
            if (!timerOn || !running || paused)
            {
                return;
            }

            // Time.deltaTime follows the time scale, so a time scale of 0 also halts counting.
            remainingTime = Math.Max(0f, remainingTime - Time.deltaTime * 1000f);

            // Rounds up: 2500 ms shows "3" and 1 ms shows "1", and "0" appears only at zero.
            Tools.UpdateText(timerTxt, Math.Ceiling(remainingTime / 1000f).ToString());

            if (remainingTime <= 0f)
            {
                // Clearing running first makes onTimeUp fire once per run.
                running = false;
                onTimeUp.Invoke();
            }
        }
    }
}
