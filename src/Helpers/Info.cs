/*
 * A serializable base holding a description, inherited by MenuDialog.Settings.
 */
namespace Template.Helpers
{
    [System.Serializable]
    public class Info
    {
        public string description;
    }
}
