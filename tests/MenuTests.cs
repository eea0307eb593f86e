/*
 * Drives the main menu built by MenuScene through its save manager and buttons, and checks both
 * what the menu shows and what is stored in the save. Each test changes the state or presses a
 * button, runs frames so the menu scripts react, and then reads button visibility, check-mark
 * alpha, texts or a reloaded state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and an empty save.
/// </summary>
public abstract class SceneTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test; it clears the
    /// scene and the key the tests save under, so no objects or saved data carry over.
    /// </summary>
    protected SceneTest()
    {
        Engine.Clear();
        PlayerPrefs.DeleteKey("save");
    }
}

public class MenuTests : SceneTest
{
    readonly MenuScene menu;

    // A field initializer would run before SceneTest empties the scene.
    public MenuTests()
    {
        menu = new MenuScene();
    }

    [Fact]
    public void AbilityButtonsShowOnlyOwnedAbilities()
    {
        // Bits 0 and 2 are owned, so after one frame the test expects button i to follow bit i:
        // true, false, true, false.
        menu.save.UnlockAbility(0);
        menu.save.UnlockAbility(2);
        Engine.Frame();
        Assert.Equal(new[] { true, false, true, false }, menu.abilityButtons.Select(b => b.gameObject.activeSelf));

        menu.save.UnlockAbility(1);
        // 0.26 s spans 13 of the stub's fixed 0.02 s frames, so the menu has that long to show the
        // newly owned ability.
        Engine.Play(0.26f);
        Assert.True(menu.abilityButtons[1].gameObject.activeSelf);
    }

    [Fact]
    public void CheckMarkFollowsEquippedAbility()
    {
        // With all four abilities owned, only the equipped index, first 1 and then 3, gets check
        // alpha 1.
        menu.save.state.abilityOwned = 0b1111;
        menu.save.state.equipedAbilityIndex = 1;
        Engine.Frame();
        Assert.Equal(new float[] { 0, 1, 0, 0 }, menu.abilityButtons.Select(b => b.circleCheck.alpha));

        menu.save.state.equipedAbilityIndex = 3;
        Engine.Frame();
        Assert.Equal(new float[] { 0, 0, 0, 1 }, menu.abilityButtons.Select(b => b.circleCheck.alpha));
    }

    [Fact]
    public void ControlModeIsSavedAndMarked()
    {
        menu.controlButtons[2].SetControlMode();
        Engine.Frame();
        // Reloading the stored key shows that controlMode 2 was written to the save, not only set
        // in memory.
        menu.save.Load("save");
        Assert.Equal(2, menu.save.state.controlMode);
        Assert.Equal(new float[] { 0, 0, 1 }, menu.controlButtons.Select(b => b.circleCheck.alpha));
    }

    [Fact]
    public void ClearSaveKeepsItemZeroAndHints()
    {
        SaveState state = menu.save.state;
        state.weaponOwned = 0b1010;
        state.abilityOwned = 0b110;
        state.defensiveSkills = 0b100;
        state.level = 4;
        state.stagesCleared = 2;
        state.equipedWeapons = new[] { 2, 1 };
        state.hintsOn = false;
        // The state is saved first, so after Cancel a reload must still find weapons 2 and 1 and
        // the 0b1010 weapon mask.
        menu.save.Save("save");

        menu.clearPanel.ShowPanel();
        menu.clearPanel.ClearSaveCancel();
        Assert.Equal(0, menu.clearPanel.canvasGroup.alpha);
        menu.save.Load("save");
        Assert.Equal(new[] { 2, 1 }, menu.save.state.equipedWeapons);
        Assert.Equal(0b1010, menu.save.state.weaponOwned);

        menu.clearPanel.ShowPanel();
        menu.clearPanel.ClearSaveConfirm();
        Assert.Equal(0, menu.clearPanel.canvasGroup.alpha);
        Assert.Equal(new[] { true, false, false }, menu.stageButtons.Select(b => b.button.interactable));
        Assert.Equal("Lv1", menu.mainMenu.levelText.text);
        Assert.Equal("Equip", menu.store.mainButtonText.text);
        Assert.False(menu.weaponsPanel.weaponSlotImages[1].gameObject.activeSelf);
        Assert.Equal("12", menu.weaponsPanel.dpsText.text);

        menu.save.Load("save");
        state = menu.save.state;
        // Each ownership mask is 1 after the clear, so only item 0 is owned, no defensive skill is
        // left, and hintsOn keeps the false it was saved with.
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 0 }, new[] { state.weaponOwned, state.shipOwned, state.towerOwned, state.trailOwned, state.abilityOwned, state.defensiveSkills });
        Assert.False(state.hintsOn);
    }

    [Fact]
    public void LoadOfMissingKeyGivesNewState()
    {
        menu.save.state.hintsOn = false;
        // Nothing is stored under this key, so Load yields a new state with weapons {0, -1} and
        // hints back on.
        menu.save.Load("missing");
        Assert.Equal(new[] { 0, -1 }, menu.save.state.equipedWeapons);
        Assert.True(menu.save.state.hintsOn);
    }
}
