using System.Net;
using System.Net.Sockets;
using Xunit;
using Template.Client;
using Template.Nordemex;

public class SaveTests : GameTest
{
    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private CommManager.Settings Online(int port)
    {
        CommManager.Settings settings = Resolve<CommManager.Settings>();
        // Offline mode is turned off and the selected server set pointed at the loopback port. The
        // settings come back so a test can change them further.
        settings.offlineMode = false;
        settings.ReturnSelectedServerSet().url = "http://127.0.0.1:" + port;
        return settings;
    }

    [Fact]
    public void SaveOffline_WritesTheUsersFile_ReadBackAtNextStart()
    {
        Run("MenuEvents.ButtonClickedInt 0", "wait 1");
        Resolve<LoginManager>().activeUserData.userSaveJson.score = 5;

        Run("PlayManager.TaskCompleted true");

        Assert.Equal(SceneStates.levelSelection, State);
        Assert.Contains("\"score\": 5", SavedFile("UserData.json"));
        // A second start in the same folder loads UserData.json, so the saved score 5 comes back.
        Game.Start();
        Assert.Equal(5, Resolve<LoginManager>().activeUserData.userSaveJson.score);
    }

    [Fact]
    public void SaveOnline_PostsUserAndProgressData_ThenLevelSelection()
    {
        int port = FreePort();
        HttpListener server = GameServer.Start(port);
        Online(port);
        Run("MenuEvents.ButtonClickedInt 0", "wait 1");
        Resolve<LoginManager>().activeUserData.userSaveJson.score = 8;

        Run("PlayManager.TaskCompleted true");
        server.Stop();

        Assert.Equal(SceneStates.levelSelection, State);
        // The exact user JSON posted, with score 8 and the default avatarId 0.
        Assert.Equal("{\"userSaveJson\":{\"score\":8,\"avatarId\":0}}", GameServer.Posted["POST_UserSaveJson"]);
        Assert.Contains("lessonProgress", GameServer.Posted["POST_ProgressData"]);
        Assert.Equal(8, Resolve<LoginManager>().activeUserData.userSaveJson.score);
    }

    [Fact]
    public void SaveOnline_NoServer_ShowsNetworkStatus_RetriesAndLogsOut()
    {
        // Nothing listens on this port, so completion shows the network status panel and the state
        // stays play.
        CommManager.Settings settings = Online(FreePort());
        Run("MenuEvents.ButtonClickedInt 0", "wait 1", "PlayManager.TaskCompleted true");

        Assert.True(Find<NetStatusPanel>().gameObject.activeSelf);
        Assert.Equal(SceneStates.play, State);

        // With the ping turned off, the retry goes straight to the call. It fails until "Max
        // attempts" is logged and then moves to level selection.
        settings.ReturnSelectedServerSet().pingBeforeCalls = false;
        Run("MenuEvents.ButtonClicked RetryNetworkButton");

        Assert.Contains("Max attempts", logs);
        Assert.Equal(SceneStates.levelSelection, State);
    }

    [Fact]
    public void NetworkStatus_LogoutGoesToLevelSelection()
    {
        Online(FreePort());
        // Logout from the network status panel hides it and goes to level selection.
        Run("MenuEvents.ButtonClickedInt 0", "wait 1", "PlayManager.TaskCompleted true", "MenuEvents.ButtonClicked LogoutNetworkButton");

        Assert.False(Find<NetStatusPanel>().gameObject.activeSelf);
        Assert.Equal(SceneStates.levelSelection, State);
    }
}
