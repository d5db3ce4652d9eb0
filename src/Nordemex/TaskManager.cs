/*
 * Fills the answer items from a task, showing as many as it has answers and deactivating the rest,
 * then starts the play manager's timer once the fade time has passed. Clearing a task cancels that
 * pending start, stops the timer and fades every item out.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Template.Nordemex
{
    /// <summary>
    /// Shows a task's answers; once they have faded in the timer starts
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        public List<AnswerItem> answerItems = new List<AnswerItem>();
        public GameObject timeUpPanel;
        public float fadeDuration = 0.5f;

        private PlayManager playManager;

        [Inject]
        public void Construct(PlayManager playManager)
        {
            this.playManager = playManager;

            foreach (AnswerItem answerItem in answerItems)
            {
                // Only items already in the list at injection get a click listener.
                answerItem.answerButton.onClick.AddListener(() => playManager.SelectAnswer(answerItem));
            }
        }

        public void CreateTaskUI(TaskGenericType taskData)
        {
            for (int i = 0; i < answerItems.Count; i++)
            {
                if (i < taskData.answers.Count)
                {
                    answerItems[i].UpdateAnswer(taskData.answers[i].text, taskData.answers[i].correct);
                    answerItems[i].SetInteraction(true);
                    answerItems[i].Show(true, fadeDuration);
                }
                else
                {
                    answerItems[i].DeActivate();
                }
            }

            // TaskUIShown runs after fadeDuration seconds, 0.5 by default, the same time the
            // answers take to fade in.
            Invoke(nameof(TaskUIShown), fadeDuration);
        }

        private void TaskUIShown()
        {
            playManager.StartTimer();
        }

        public void ClearCurrentTask()
        {
            // Cancelling first keeps a task cleared before its answers finished fading from
            // starting the timer later.
            CancelInvoke(nameof(TaskUIShown));
            playManager.StopTimer();

            foreach (AnswerItem answerItem in answerItems)
            {
                answerItem.SetInteraction(false);
                answerItem.Show(false, fadeDuration);
            }
        }
    }
}
