/*
 * Tests of the results state. They cover logging the report, adding its coins to the score and
 * saving them, and the effect sound chosen from the outcome and perfectLevel. They also cover
 * where OK, Replay and player events lead from results.
 */
using Xunit;
using Template.Helpers;
using Template.Nordemex;

public class ResultsTests : GameTest
{
    [Fact]
    public void Results_Win_AddsCoinsToScore_SavesAndPlaysEffect_OkStays()
    {
        // A complete report with 7 coins; the score is then asserted to be 7, the coins added to
        // the user's score.
        Resolve<GameManager>().report = new Report { completeCondition = CompleteCondition.complete.ToString(), coins = 7 };

        Run("SceneStateManager.ChangeState results");

        Assert.Equal(GameState.results, Resolve<StateManager>().gameState);
        Assert.True(Panel("Results").activeSelf);
        // The logged report is JSON wrapped in a "report" object, after a "Report:" line.
        Assert.Contains("Report:\n{\"report\":{\"completeCondition\":\"complete\",\"coins\":7}}", logs);
        Assert.Equal(7, Resolve<LoginManager>().activeUserData.userSaveJson.score);
        Assert.Contains("\"score\": 7", SavedFile("UserData.json"));
        // A complete, perfect win plays "completedPerfect". A win with perfectLevel false plays
        // "completed", and an incomplete one plays "unlock".
        Assert.Equal("completedPerfect", Find<AudioManager>().effectSource.lastOneShot.name);

        // After a win, OK only closes the panel and the state stays results. After a loss, OK goes
        // to level selection.
        Run("MenuEvents.ButtonClicked OkButton");
        Assert.False(Panel("Results").activeSelf);
        Assert.Equal(SceneStates.results, State);
    }

    [Fact]
    public void Results_Loss_PlaysUnlock_OkGoesToLevelSelection()
    {
        Resolve<GameManager>().report.completeCondition = CompleteCondition.incomplete.ToString();

        Run("SceneStateManager.ChangeState results");
        Assert.Equal("unlock", Find<AudioManager>().effectSource.lastOneShot.name);

        Run("MenuEvents.ButtonClicked OkButton");
        Assert.Equal(SceneStates.levelSelection, State);
    }

    [Fact]
    public void Results_Replay_PlaysTheUnitAgain_ItsAnswersStayShown()
    {
        // The unit is played, completed and taken to results, and Replay then returns to play.
        // After a one-second wait the answer item is active again.
        Run("MenuEvents.ButtonClickedInt 0", "wait 1", "PlayManager.TaskCompleted false", "SceneStateManager.ChangeState results",
            "MenuEvents.ButtonClicked ReplayButton", "wait 1");

        Assert.Equal(SceneStates.play, State);
        Assert.False(Panel("Results").activeSelf);
        Assert.True(Find<AnswerItem>().gameObject.activeSelf);
    }

    [Fact]
    public void Results_WinAfterTimeUp_PlaysCompleted()
    {
        Resolve<GameManager>().gameSession.perfectLevel = false;

        Run("SceneStateManager.ChangeState results");

        Assert.Equal("completed", Find<AudioManager>().effectSource.lastOneShot.name);
    }

    [Fact]
    public void Results_PlayerEvents_ChangeState_CollectionIsNotHeld()
    {
        // No collection scene state is held, so this event is only logged and the state stays
        // results; ToLevelSelection does change it.
        Run("SceneStateManager.ChangeState results", "SceneStateManager.PlayerEvents CompletedCollectionForFirstTime");
        Assert.Contains("SceneState collection not found", logs);
        Assert.Equal(SceneStates.results, State);

        Run("SceneStateManager.PlayerEvents ToLevelSelection");
        Assert.Equal(SceneStates.levelSelection, State);
    }
}
