/*
 * Builds the main menu's objects in code, wired as the inspector would wire them, then drives them
 * and reports what they show. Field initializers make the save manager and the top-level panels.
 * The constructor then parents the buttons under the ability manager and the options menu, and
 * fills the loadout panel's art, images and lock objects. Play runs lazily, one step for each line
 * pulled. It calls component methods directly, runs frames, and reads back alphas, active flags,
 * sprite names and texts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu scene on the save in the working folder, and the user's taps on it.
/// </summary>
public class MenuScene
{
    /// <summary>
    /// Field initializers run in declaration order before the constructor body, so the save
    /// manager's object exists before any button or panel is made.
    /// </summary>
    public SaveManager save = Scenes.Add<SaveManager>("Save Manager");
    public AbilityPanelButton[] abilityButtons = new AbilityPanelButton[4];
    public ControlPanelButton[] controlButtons = new ControlPanelButton[3];
    public StageButton[] stageButtons = new StageButton[3];
    public ClearSavePanel clearPanel = Scenes.Add<ClearSavePanel>("Clear Save Panel");
    public SelectedWeaponsPanel weaponsPanel = Scenes.Add<SelectedWeaponsPanel>("Selected Weapons Panel");
    public StoreControl store = Scenes.Add<StoreControl>("Store");
    public MainMenuControl mainMenu = Scenes.Add<MainMenuControl>("Main Menu");

    public MenuScene()
    {
        AbilityButtonManager abilityButtonManager = Scenes.Add<AbilityButtonManager>("Ability Buttons");
        OptionsMenu options = Scenes.Add<OptionsMenu>("Options Menu");
        for (int i = 0; i < 4; i++)
        {
            abilityButtons[i] = Scenes.Add<AbilityPanelButton>("Ability Button " + i, abilityButtonManager.transform);
            abilityButtons[i].abilityIndex = i;
            // The check mark starts at alpha 0, and Play counts a mark as on only when its alpha
            // is exactly 1.
            abilityButtons[i].circleCheck = Scenes.Hidden("Check", abilityButtons[i].transform);
            abilityButtons[i].gameObject.AddComponent<ParticleSystem>();
        }
        // The manager gets the buttons' game objects in index order, so its entry i is ability
        // button i.
        abilityButtonManager.abilityButtons = abilityButtons.Select(b => b.gameObject).ToArray();
        // Control and stage buttons share one loop because there are three of each; stage buttons
        // are given no parent.
        for (int i = 0; i < 3; i++)
        {
            controlButtons[i] = Scenes.Add<ControlPanelButton>("Control Mode " + i, options.transform);
            controlButtons[i].controlIndex = i;
            controlButtons[i].optionsMenu = options;
            controlButtons[i].circleCheck = Scenes.Hidden("Check", controlButtons[i].transform);
            controlButtons[i].gameObject.AddComponent<ParticleSystem>();
            stageButtons[i] = Scenes.Add<StageButton>("Stage " + i);
            stageButtons[i].stageIndex = i;
            stageButtons[i].button = stageButtons[i].gameObject.AddComponent<Button>();
        }
        clearPanel.canvasGroup = Scenes.Hidden("Panel", clearPanel.transform);

        SelectedWeaponsPanel panel = weaponsPanel;
        panel.abilitySprites = Arts("Ability", 4);
        panel.towerSprites = Arts("Tower", 3);
        panel.weaponSprites = Arts("Weapon", 4);
        // Damage per second for weapons 0 to 3, indexed by the saved weapon number.
        panel.weaponDps = new float[] { 12, 20, 35, 50 };
        panel.currentAbilityImage = Scenes.Add<Image>("Current Ability", panel.transform);
        panel.currentTowerImage = Scenes.Add<Image>("Current Tower", panel.transform);
        panel.weaponSlotImages = new[] { Scenes.Add<Image>("Weapon Slot 0", panel.transform), Scenes.Add<Image>("Weapon Slot 1", panel.transform) };
        panel.dpsText = Scenes.Add<Text>("Dps", panel.transform);
        // The lock art is used only for its names: each lock is a plain object named like "Ability
        // Lock 0", and Play reads its active flag.
        panel.abilityLocks = Arts("Ability Lock", 4).Select(a => new GameObject(a.name)).ToArray();
        panel.towerLocks = Arts("Tower Lock", 3).Select(a => new GameObject(a.name)).ToArray();
        panel.weaponLocks = Arts("Weapon Lock", 4).Select(a => new GameObject(a.name)).ToArray();

        store.mainButtonText = Scenes.Add<Text>("Main Button", store.transform);
        mainMenu.levelText = Scenes.Add<Text>("Level", mainMenu.transform);
        mainMenu.xpText = Scenes.Add<Text>("Xp", mainMenu.transform);
    }

    /// <summary>
    /// Arts("Weapon", 4) yields sprites named "Weapon 0" through "Weapon 3".
    /// </summary>
    static Sprite[] Arts(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Scenes.Art(name + " " + i)).ToArray();
    }

    /// <summary>
    /// Plays the user's taps on the menu, telling what the menu shows after each.
    /// </summary>
    public IEnumerable<string> Play()
    {
        // Half a second is 25 frames of 0.02 s, so each behaviour's Start has run before the first
        // report.
        Engine.Play(0.5f);
        yield return AbilityButtons();

        // The tap is played as effects first, then the handler; the single frame after it lets
        // Update react before the marks are read.
        controlButtons[2].PlayEffects();
        controlButtons[2].SetControlMode();
        Engine.Frame();
        yield return "tapped control mode 2; check marks on: " + Which(controlButtons.Select(b => b.circleCheck.alpha == 1));

        clearPanel.ShowPanel();
        yield return $"clear save panel opened: alpha {clearPanel.canvasGroup.alpha}";
        clearPanel.ClearSaveCancel();
        yield return $"cancelled: alpha {clearPanel.canvasGroup.alpha}";
        clearPanel.ShowPanel();
        clearPanel.ClearSaveConfirm();
        yield return $"opened again and confirmed: alpha {clearPanel.canvasGroup.alpha}";

        // The save is read after the confirm, so these lines show whatever state the confirm left.
        SaveState s = save.state;
        yield return $"save: owned weapons {Bits(s.weaponOwned)}, ships {Bits(s.shipOwned)}, towers {Bits(s.towerOwned)}, trails {Bits(s.trailOwned)}, abilities {Bits(s.abilityOwned)}, skills {Bits(s.defensiveSkills)}";
        yield return $"save: equipped ability {s.equipedAbilityIndex}, tower {s.equipedTowerIndex}, weapons {string.Join(" ", s.equipedWeapons)}; control mode {s.controlMode}; hints {s.hintsOn}";
        yield return $"menu: stages open {Which(stageButtons.Select(b => b.button.interactable))}; {mainMenu.levelText.text}, xp {mainMenu.xpText.text}; store button {store.mainButtonText.text}";
        // A slot whose image object is inactive reads "empty" instead of a sprite name.
        yield return $"loadout: {weaponsPanel.currentAbilityImage.sprite.name}, {weaponsPanel.currentTowerImage.sprite.name}, slots " +
            string.Join(", ", weaponsPanel.weaponSlotImages.Select(i => i.gameObject.activeSelf ? i.sprite.name : "empty")) + $"; dps {weaponsPanel.dpsText.text}";
        // Only active locks are listed: abilities first, then towers, then weapons.
        yield return "locked: " + string.Join(", ", weaponsPanel.abilityLocks.Concat(weaponsPanel.towerLocks).Concat(weaponsPanel.weaponLocks).Where(l => l.activeSelf).Select(l => l.name));
        Engine.Play(0.5f);
        yield return AbilityButtons();
    }

    string AbilityButtons()
    {
        return $"ability buttons shown: {Which(abilityButtons.Select(b => b.gameObject.activeSelf))}; check marks on: {Which(abilityButtons.Select(b => b.circleCheck.alpha == 1))}";
    }

    /// <summary>
    /// Joins the indexes of the true flags with spaces; true, false, true gives "0 2", and no true
    /// flag gives "none".
    /// </summary>
    static string Which(IEnumerable<bool> flags)
    {
        return string.Join(" ", flags.Select((on, i) => on ? i.ToString() : "").Where(i => i != "").DefaultIfEmpty("none"));
    }

    /// <summary>
    /// Tests bits 0 to 30 only, so the sign bit is never listed; mask 6 gives "1 2".
    /// </summary>
    static string Bits(int mask)
    {
        return Which(Enumerable.Range(0, 31).Select(i => (mask & (1 << i)) != 0));
    }
}
