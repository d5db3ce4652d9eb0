/*
 * Tests of the options panel, reached by clicking a unit button on level selection and then
 * OptionsButton. They check that opening it pauses the game and shows the settings, that toggles
 * and sliders change the audio sources, and that Resume saves them. They also cover the exit
 * confirmation and how exit treats the current unit.
 */
using Xunit;
using Template.Helpers;
using Template.Nordemex;

public class OptionsTests : GameTest
{
    private void OpenOptions(int unit)
    {
        // The one-second wait comes before the options click; PlayTests shows that clicking
        // options at once, during the intro animation, only logs a warning.
        Run("MenuEvents.ButtonClickedInt " + unit, "wait 1", "MenuEvents.ButtonClicked OptionsButton");
    }

    [Fact]
    public void Options_ShowsSettings_TogglesAndSlidersChangeSoundAndAreSaved_ResumeGoesBack()
    {
        OpenOptions(0);
        OptionsGUI optionsGUI = Find<OptionsGUI>();
        AudioManager audioManager = Find<AudioManager>();

        Assert.Equal(SceneStates.options, State);
        Assert.Equal(GameState.paused, Resolve<StateManager>().gameState);
        Assert.True(Panel("Options").activeSelf);
        Assert.Equal("1.0.0", optionsGUI.versionTxt.text);
        Assert.True(optionsGUI.musicToggle.isOn);
        Assert.Equal(0.8f, optionsGUI.musicSlider.value);
        Assert.True(Find<MenuManager>().ReturnMenuPanelItem("Options", "ExitButton").gameObject.activeSelf);

        // The stub Toggle and Slider fire onValueChanged only when the value actually changes.
        // Music starts on and its volume at 0.8, so switching music off here is a real change.
        Run("OptionsGUI.musicToggle.isOn false", "OptionsGUI.sfxSlider.value 0.3", "OptionsGUI.sfxToggle.isOn false");

        Assert.False(audioManager.soundSettings.musicOn);
        Assert.False(audioManager.musicSource.isPlaying);
        Assert.False(audioManager.soundSettings.effectsOn);
        // A single sfxSlider value of 0.3 reaches both the effect source and the UI source.
        Assert.Equal(0.3f, audioManager.effectSource.volume);
        Assert.Equal(0.3f, audioManager.uiSource.volume);

        Run("MenuEvents.ButtonClicked ResumeButton");

        Assert.Equal(SceneStates.table, State);
        Assert.False(Panel("Options").activeSelf);
        // The settings file is checked only after Resume, with the spacing the game writes into
        // it.
        Assert.Contains("\"musicOn\": false", SavedFile("GameSettings.json"));
        Assert.Contains("\"sfxVolume\": 0.3", SavedFile("GameSettings.json"));
    }

    [Fact]
    public void Options_Exit_NoClosesTheConfirmation_YesEndsTheTask()
    {
        OpenOptions(0);

        // Exit only opens a ConfirmExit panel. No closes it and stays, while Yes returns to level
        // selection with a new-game session and a hidden play panel, and keeps the unit for unit
        // 0.
        Run("MenuEvents.ButtonClicked ExitButton");
        Assert.Equal("Leave this task? Its answers are lost.", Panel("ConfirmExit").GetComponentInChildren<MenuDialog>().dialogTxt.text);

        Run("MenuEvents.ButtonClicked NoButton");
        Assert.False(Panel("ConfirmExit").activeSelf);

        Run("MenuEvents.ButtonClicked ExitButton", "MenuEvents.ButtonClicked YesButton");
        Assert.Equal(SceneStates.levelSelection, State);
        Assert.True(Resolve<GameManager>().gameSession.newGame);
        Assert.False(Find<PlayManager>().playPanel.activeSelf);
        Assert.NotNull(Find<PlayManager>().currentUnit);
    }

    [Fact]
    public void Options_ExitFromTheSpecialCategory_ClearsTheUnit()
    {
        // Unit button 2 opens the special category; leaving it through exit sets currentUnit to
        // null instead of keeping it.
        OpenOptions(2);

        Run("MenuEvents.ButtonClicked ExitButton", "MenuEvents.ButtonClicked YesButton");

        Assert.Null(Find<PlayManager>().currentUnit);
    }

    [Fact]
    public void Options_MusicToggleOn_ResumesMusicOnlyWhenOn()
    {
        OpenOptions(0);
        AudioManager audioManager = Find<AudioManager>();

        Run("OptionsGUI.musicToggle.isOn false");
        Assert.False(audioManager.musicSource.isPlaying);

        // Turning music back on restarts the music source, not just the setting.
        Run("OptionsGUI.musicToggle.isOn true");
        Assert.True(audioManager.musicSource.isPlaying);
    }
}
