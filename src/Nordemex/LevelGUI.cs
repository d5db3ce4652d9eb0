/*
 * Shows a task's avatar, title, question and timer text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Template.Helpers;

namespace Template.Nordemex
{
    public class LevelGUI : MonoBehaviour
    {
        public Image avatarImage;
        public TextMeshProUGUI titleTxt;
        public TextMeshProUGUI questionTxt;
        public TextMeshProUGUI timerTxt;

        public void UpdatePlayerAvatar(Sprite sprite)
        {
            // These Tools helpers skip null fields, so a layout may leave any of them unassigned.
            Tools.UpdateSprite(avatarImage, sprite);
        }

        public void UpdateTexts(TaskGenericType taskData)
        {
            Tools.UpdateText(titleTxt, taskData.title);
            Tools.UpdateText(questionTxt, taskData.question);
        }

        public void InitTimer(int seconds)
        {
            // Writes the number as given, so 30 shows "30"; TaskGenericType.timeLimit is in
            // seconds.
            Tools.UpdateText(timerTxt, seconds.ToString());
        }
    }
}
