/*
 * Tests of menu and HUD components outside a running task. They cover the avatar picker's pages,
 * selection and buttons, the sprite for the user's avatar id, and menu panels with their menu sets
 * and blocker. Also covered are opening the first panel, the button sound, the player HUD values
 * and particles, and the pulsing outline.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Template.Helpers;
using Template.Nordemex;

public class PanelTests : GameTest
{
    [Fact]
    public void Avatars_ShownAPageAtATimeInOrder_ClickSelects_PagesStopAtTheEnds()
    {
        AvatarPanel avatarPanel = Find<AvatarPanel>();
        // CreateAvatars builds the avatar list and ShowPanel shows its first page.
        Run("AvatarPanel.CreateAvatars", "AvatarPanel.ShowPanel true");

        // Six avatars at four per page give two pages: page one holds Owl, Fox, Bear and Seal and
        // shows "1/2", and page two holds the other two.
        Assert.Equal(new[] { "Owl", "Fox", "Bear", "Seal" }, avatarPanel.avatarItems.Select(item => item.settings.avatar.name));
        Assert.Equal(4, avatarPanel.itemParent.childCount);
        Assert.Equal("1/2", avatarPanel.pageTxt.text);
        // Before any click, only the second item (Fox) shows its select image.
        Assert.Equal(new[] { false, true, false, false }, avatarPanel.avatarItems.Select(item => item.selectImage.gameObject.activeSelf));

        // Clicking item 2 moves the selection to Bear. PrevPage on the first page leaves
        // activePageIndex at 0 rather than going below it.
        Run("AvatarItem[2].ButtonClicked", "AvatarPanel.PrevPageButtonClicked");
        Assert.Equal(new[] { false, false, true, false }, avatarPanel.avatarItems.Select(item => item.isSelected));
        Assert.Equal("Bear", avatarPanel.selectedAvatar.name);
        Assert.Equal(0, avatarPanel.activePageIndex);

        // Two Next clicks from page 0: the first reaches page 1, the last page, and the second
        // stays there. The page then holds only the remaining two items and shows "2/2".
        Run("AvatarPanel.NextPageButtonClicked", "AvatarPanel.NextPageButtonClicked");
        Assert.Equal(new[] { "AvatarMoose", "AvatarLynx" }, avatarPanel.avatarItems.Select(item => item.avatarImage.sprite.name));
        Assert.Equal(2, avatarPanel.itemParent.childCount);
        Assert.Equal("2/2", avatarPanel.pageTxt.text);

        // With two pages, index 2 is out of range, so it is logged instead of built.
        Run("AvatarPanel.CreatePageItems 2");
        Assert.Contains("Invalid avatar panel page index: 2", logs);
    }

    [Fact]
    public void AvatarPanel_OkRunsTheNextActionAndCloses_CancelCloses()
    {
        AvatarPanel avatarPanel = Find<AvatarPanel>();
        bool ran = false;
        // The NextAction holds the callback and the value passed to it; OK calls it with true and
        // then hides the panel.
        avatarPanel.SetNextAction(new NextAction(value => ran = value, true));

        Run("AvatarPanel.ShowPanel true", "AvatarPanel.OkButtonClicked");
        Assert.True(ran);
        Assert.False(avatarPanel.gameObject.activeSelf);

        Run("AvatarPanel.ShowPanel true", "AvatarPanel.CancelButtonClicked");
        Assert.False(avatarPanel.gameObject.activeSelf);
    }

    [Fact]
    public void AvatarManager_GivesTheUsersAvatarSprite()
    {
        // avatarId 2 gives Bear, the same index Bear has in the avatar panel's order.
        Resolve<LoginManager>().activeUserData.userSaveJson.avatarId = 2;

        Assert.Equal("AvatarBear", Resolve<AvatarManager>().ReturnCurrentAvatarSprite().name);
    }

    [Fact]
    public void MenuPanel_OpeningAppliesItsMenuSet_ClosingHidesTheBlocker_UnknownNameWarns()
    {
        MenuManager menuManager = Find<MenuManager>();
        MenuPanelItem ok = menuManager.ReturnMenuPanelItem("Results", "OkButton");
        // The OK label is cleared first so the assert below shows that opening the panel writes
        // the menu set's text "OK".
        ok.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "";

        // Opening Results hides LevelSelection, sets the panel's background sprite and the button
        // text, and shows the menu blocker. ClosePanel hides the blocker again.
        menuManager.ActivatePanel("Results", true, true);

        Assert.True(Panel("Results").activeSelf);
        Assert.False(Panel("LevelSelection").activeSelf);
        Assert.Equal("ResultsBackground", Panel("Results").GetComponent<MenuPanel>().background.sprite.name);
        Assert.Equal("OK", ok.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.True(menuManager.menuBlocker.activeSelf);

        menuManager.ClosePanel("Results");
        Assert.False(Panel("Results").activeSelf);
        Assert.False(menuManager.menuBlocker.activeSelf);

        // A name with no panel only logs a warning.
        menuManager.ActivatePanel("Scores", false, true);
        Assert.Contains("Scores MenuPanel not found", logs);
    }

    [Fact]
    public void MenuManager_OpensTheFirstPanelOnlyWhenSet()
    {
        MenuManager menuManager = Find<MenuManager>();
        // LevelSelection is hidden first, so Init's effect shows: with autoOpenFirstPanel false it
        // stays hidden, and with true Init opens it.
        menuManager.DeActivatePanel("LevelSelection");
        Resolve<MenuManager.Settings>().autoOpenFirstPanel = false;

        menuManager.Init();
        Assert.False(Panel("LevelSelection").activeSelf);

        Resolve<MenuManager.Settings>().autoOpenFirstPanel = true;
        menuManager.Init();
        Assert.True(Panel("LevelSelection").activeSelf);
    }

    [Fact]
    public void ButtonSound_PlaysOnlyWhenEffectsAreOn()
    {
        AudioManager audioManager = Find<AudioManager>();

        Find<MenuManager>().PlayDefaultUIButtonSound();
        // The default button sound goes to uiSource as a one-shot named "click". lastOneShot is
        // then reset, so a skipped sound reads as null.
        Assert.Equal("click", audioManager.uiSource.lastOneShot.name);

        audioManager.uiSource.lastOneShot = null;
        audioManager.soundSettings.effectsOn = false;
        Find<MenuManager>().PlayDefaultUIButtonSound();
        Assert.Null(audioManager.uiSource.lastOneShot);
    }

    [Fact]
    public void PlayerHud_ClearedOnEnable_ShowsValues_SpawnsParticlesAtTheIcons()
    {
        PlayerGUI playerGUI = Find<PlayerGUI>();
        Run("PlayerGUI.UpdateScoresValues 10 5 1", "PlayerGUI.UpdateLivesTxt 3", "PlayerGUI.UpdateCollectible Gem 4");

        // The score sets hold score 10, coins 5, collectible Gem 4 and lives 3, in that order.
        // Score gets no particles, coins gets a CoinParticles child and life gets two children.
        Assert.Equal(new[] { "10", "5", "4", "3" }, playerGUI.scoreSets.Select(set => set.textMesh.text));
        Assert.Equal(0, playerGUI.ReturnScoreSet(RewardType.score).icon.transform.childCount);
        Assert.Equal("CoinParticles", playerGUI.ReturnScoreSet(RewardType.coins).icon.transform.GetChild(0).gameObject.name);
        Assert.Equal(2, playerGUI.ReturnScoreSet(RewardType.life).icon.transform.childCount);

        playerGUI.settings.useParticles = false;
        // With particles off, the HUD is disabled and enabled again and updated with ones. The
        // life text then reads "2", not 3, and the coin icon keeps a single child, so no new
        // particles appear.
        Run("PlayerGUI.Activate false", "PlayerGUI.Activate true", "PlayerGUI.UpdateScoresValues 1 1 1");

        Assert.Equal("2", playerGUI.ReturnScoreSet(RewardType.life).textMesh.text);
        Assert.Single(playerGUI.ReturnScoreSet(RewardType.coins).icon.transform);
    }

    [Fact]
    public void Outline_AlphaPulsesBetweenMinAndMaxWhileActive()
    {
        OutlineEffects outlineEffects = Find<OutlineEffects>();
        // Clicking unit 0 starts the outline pulse. Sixty waits of 0.1 sample six seconds of alpha
        // values.
        Run("MenuEvents.ButtonClickedInt 0");
        float[] alphas = Enumerable.Range(0, 60).Select(frame => { Run("wait 0.1"); return outlineEffects.outline.effectColor.a; }).ToArray();

        // Every sample lies within 0.2–0.8 and they spread by more than 0.5, so the pulse covers
        // most of that range.
        Assert.All(alphas, alpha => Assert.InRange(alpha, 0.2f, 0.8f));
        Assert.True(alphas.Max() - alphas.Min() > 0.5f);

        // Once inactive, the alpha stays at the last sample, compared to 3 decimal places.
        outlineEffects.active = false;
        Run("wait 0.5");
        Assert.Equal(alphas[^1], outlineEffects.outline.effectColor.a, 3);
    }
}
