/*
 * Holds the server settings and a cached user data set, and reports network status through
 * OAuthCalls. The same Settings instance is injected into both classes, so a change to
 * selectedServerSet or debugOn affects the next request of either.
 */
using System.Collections.Generic;
using Zenject;

namespace Template.Client
{
    public class CommManager
    {
        [System.Serializable]
        public class Settings
        {
            public bool offlineMode;
            public bool localSaveData;
            public bool debugOn;
            public string accessToken;
            public int selectedServerSet;
            public List<ServerSet> serverSets = new List<ServerSet>();

            /// <summary>
            /// selectedServerSet is an index into serverSets; an index outside the list throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public ServerSet ReturnSelectedServerSet()
            {
                return serverSets[selectedServerSet];
            }
        }

        [System.Serializable]
        public class ServerSet
        {
            public string url;
            public bool pingBeforeCalls;
            public int callAttempts;
        }

        public Settings settings;
        public OAuthCalls oAuthCalls;
        public UserDataSet userDataSet = new UserDataSet();

        [Inject]
        public CommManager(Settings settings, OAuthCalls oAuthCalls)
        {
            this.settings = settings;
            this.oAuthCalls = oAuthCalls;
        }

        public string ReturnAccessToken()
        {
            return settings.accessToken;
        }

        public void NetStatus(IReturnCommunication returnCommunication)
        {
            // Sends a GET to "ping" with no token, and any successful status counts as reachable.
            // Send blocks, so the callback runs before this method returns.
            returnCommunication.NetStatusResult(new PingResult { pingSuccess = oAuthCalls.Send("ping", null, null) != null });
        }

        public void LoadDummyUserSaveJson()
        {
            // Replaces the cached save with default values, score 0 and avatarId 0.
            userDataSet.userSaveJson = new UserSaveJson();
        }
    }
}
