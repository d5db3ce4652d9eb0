using Zenject;
using Template.Client;
using Template.Helpers;

namespace Template.Nordemex
{
    /// <summary>
    /// The active user: loaded from the local save file, or made new
    /// </summary>
    public class LoginManager
    {
        public string fileName = "UserData.json";

        public UserDataSet activeUserData;

        private SaveUtillity saveUtillity;

        [Inject]
        public LoginManager(SaveUtillity saveUtillity)
        {
            this.saveUtillity = saveUtillity;

            activeUserData = saveUtillity.Load<UserDataSet>(fileName) ?? new UserDataSet();
        }

        public void SaveActiveUserData()
        {
            saveUtillity.Save(fileName, activeUserData);
        }
    }
}
