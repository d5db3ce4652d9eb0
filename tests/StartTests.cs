/*
 * Tests of startup and level selection. Startup logs the version and saves the sound settings, and
 * saved settings are applied at the next start. A unit button starts its lesson with the user's
 * saved progress, and exit unloads the scene.
 */
using System.IO;
using UnityEngine;
using Xunit;
using Template.Helpers;
using Template.Nordemex;

public class StartTests : GameTest
{
    [Fact]
    public void Start_LogsVersion_SavesSettings_AppliesThemAtNextStart()
    {
        // The first log line ends with the version.
        Assert.EndsWith(" 1.0.0", logs[0]);
        Assert.Equal(SceneStates.levelSelection, State);
        Assert.True(Panel("LevelSelection").activeSelf);
        Assert.Contains("\"musicOn\": true", SavedFile("GameSettings.json"));

        // A settings file in the bools/floats form is written before a second start. Its values
        // are applied, and keys it lacks, such as sfxOn, are written back to the file.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameSettings.json"),
            "{ \"bools\": { \"musicOn\": false }, \"floats\": { \"musicVolume\": 0.3 } }");
        Game.Start();

        Assert.False(Resolve<SoundSettings>().musicOn);
        Assert.Equal(0.3f, Find<AudioManager>().musicSource.volume);
        Assert.Contains("\"sfxOn\": true", SavedFile("GameSettings.json"));

        // A wait with no number or with a word as its argument must not throw.
        Run("wait", "wait one");
    }

    [Fact]
    public void LevelSelection_UnitButton_PlaysItsLesson()
    {
        Run("MenuEvents.ButtonClickedInt 1");

        PlayManager playManager = Find<PlayManager>();
        Assert.Equal(SceneStates.play, State);
        // The unit is the same object as in LevelManager's settings, and unit 1 plays lesson 2
        // with its question.
        Assert.Same(Resolve<LevelManager>().settings.units[1], playManager.currentUnit);
        Assert.Equal(2, playManager.currentTaskSavedData.lessonId);
        Assert.Equal("Which colour do blue and yellow make?", Find<LevelGUI>().questionTxt.text);
        Assert.False(Panel("LevelSelection").activeSelf);
    }

    [Fact]
    public void LevelSelection_UsesTheUsersProgressForTheLesson()
    {
        Template.Client.LessonProgress saved = new Template.Client.LessonProgress { lessonId = 1 };
        // When the user's progress already holds lesson 1, unit 0 uses that exact object instead
        // of a new one.
        Resolve<LoginManager>().activeUserData.progressData.lessonProgress.Add(saved);

        Run("MenuEvents.ButtonClickedInt 0");

        Assert.Same(saved, Find<PlayManager>().currentTaskSavedData);
    }

    [Fact]
    public void Exit_UnloadsTheScene_AndQuitsWhenRunAlone()
    {
        // Exit unloads the active scene and also stops the application.
        Run("SceneStatePlay.ExitToClientScene");

        Assert.False(UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded);
        Assert.False(Application.isPlaying);
    }
}
