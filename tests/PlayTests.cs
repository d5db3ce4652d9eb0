/*
 * Tests of the play scene for a chosen unit. They cover the task's question, answers, avatar and
 * timer, a click on options during the intro, and the countdown starting, pausing, stopping and
 * running out. They also cover a missing lesson and a task completed before its answers appear.
 */
using System.Linq;
using Xunit;
using Template.Client;
using Template.Helpers;
using Template.Nordemex;

public class PlayTests : GameTest
{
    [Fact]
    public void Play_ShowsTheTask_StartsTimerOnceShown_AnswerClickReachesPlay()
    {
        // Options is clicked during the intro animation, so it is refused with a log, and the game
        // stays in the play state and in game.
        Run("MenuEvents.ButtonClickedInt 0", "MenuEvents.ButtonClicked OptionsButton");

        TaskManager taskManager = Find<TaskManager>();
        Assert.Equal(GameState.inGame, Resolve<StateManager>().gameState);
        Assert.Equal(new[] { "11", "12", "13", "75" }, taskManager.answerItems.Select(item => item.answerTxt.text));
        // Unit 0 shows four answers, of which only the second, "12", is marked correct.
        Assert.Equal(new[] { false, true, false, false }, taskManager.answerItems.Select(item => item.isCorrect));
        Assert.Equal("AvatarFox", Find<LevelGUI>().avatarImage.sprite.name);
        // The label shows 20 seconds, while RemainingTimer returns milliseconds. After a 1.5
        // second wait, 18000–19500 means the countdown started once the task was shown.
        Assert.Equal("20", Find<LevelGUI>().timerTxt.text);
        Assert.True(Find<PlayManager>().playPanel.activeSelf);
        Assert.Equal(SceneStates.play, State);
        Assert.Contains("Wait for the animation to complete to open the Settings panel", logs);

        Run("wait 1.5", "AnswerItem[1].answerButton.onClick.Invoke");

        Assert.False(Resolve<GameManager>().isAnimating);
        Assert.InRange(Find<PlayManager>().RemainingTimer(), 18000, 19500);
        // The answer click reaches the player event path, but no event is registered for
        // SelectAnswer, so it is only logged.
        Assert.Contains("PlayerEvent: SelectAnswer not exist", logs);
    }

    [Fact]
    public void Play_MissingLesson_Warns()
    {
        PlayManager playManager = Find<PlayManager>();
        // No task has lessonId 99, so the game warns and leaves the play panel hidden.
        playManager.currentTaskSavedData = new LessonProgress { lessonId = 99 };

        playManager.CreateSelectedTask();

        Assert.Contains("Missing task with lessonId: 99", logs);
        Assert.False(playManager.playPanel.activeSelf);
    }

    [Fact]
    public void TimeUp_ShowsPanel_SetsTimeUp_ClearsPerfectLevel()
    {
        // Within 16 waited seconds, unit 1's countdown runs out: the time-up panel shows, the
        // session is marked timeUp, perfectLevel is cleared and the remainder is 0.
        Run("MenuEvents.ButtonClickedInt 1", "wait 16");

        Assert.True(Find<TaskManager>().timeUpPanel.activeSelf);
        Assert.True(Resolve<GameManager>().gameSession.timeUp);
        Assert.False(Resolve<GameManager>().gameSession.perfectLevel);
        Assert.Equal(0, Find<PlayManager>().RemainingTimer());
    }

    [Fact]
    public void Timer_PauseHoldsTheTime_StopEndsTheCountdown()
    {
        PlayManager playManager = Find<PlayManager>();
        // While paused, RemainingTimer holds exactly the same value through a two-second wait.
        Run("MenuEvents.ButtonClickedInt 0", "wait 1", "PlayManager.PauseTimer true");
        int paused = playManager.RemainingTimer();

        Run("wait 2");
        Assert.Equal(paused, playManager.RemainingTimer());

        // After unpausing, one second passes before StopTimer, so the value ends about 1000 ms
        // below the paused one (±100). It stays there through 25 more seconds, and time-up never
        // fires.
        Run("PlayManager.PauseTimer false", "wait 1", "PlayManager.StopTimer", "wait 25");
        Assert.InRange(playManager.RemainingTimer(), paused - 1100, paused - 900);
        Assert.False(Find<TaskManager>().timeUpPanel.activeSelf);
    }

    [Fact]
    public void TaskCompleted_BeforeTheAnswersAreShown_NoTimeUp()
    {
        // The task is completed before the one-second reveal. The 25-second wait would outlast the
        // countdown, yet timeUp stays false.
        Run("MenuEvents.ButtonClickedInt 0", "PlayManager.TaskCompleted false", "wait 25");

        Assert.False(Resolve<GameManager>().gameSession.timeUp);
    }
}
