/*
 * Confirmation panel for wiping the save, shown and hidden through its CanvasGroup. On confirm it
 * resets and reloads the save state, restores the starter unlocks, refreshes the menu panels that
 * read the save, and then writes the save back.
 */
using UnityEngine;

public class ClearSavePanel : MonoBehaviour
{
    [Header("Canvas Setup")]
    public CanvasGroup canvasGroup;

    public void ShowPanel()
    {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1;
    }

    public void ClearSaveConfirm()
    {
        // The hint setting is carried across the reset, so clearing progress leaves hints on or
        // off as they were.
        bool hint = SaveManager.Instance.state.hintsOn;
        SaveManager.Instance.ResetSave();
        SaveManager.Instance.Load("save");
        SaveManager.Instance.state.hintsOn = hint;

        StageButton[] stageButtons = FindObjectsOfType<StageButton>();

        for (int i = 0; i < stageButtons.Length; i++)
        {
            stageButtons[i].UpdateButton();
        }

        // Index 0 of each category is unlocked again after the reset, and before the panel
        // refreshes below, which read this state.
        SaveManager.Instance.UnlockWeapon(0);
        SaveManager.Instance.UnlockShip(0);
        SaveManager.Instance.UnlockTower(0);
        SaveManager.Instance.UnlockTrail(0);
        SaveManager.Instance.UnlockAbility(0);

        FindObjectOfType<SelectedWeaponsPanel>().UpdateCurrentAbility();
        FindObjectOfType<SelectedWeaponsPanel>().UpdateCurrentTower();
        FindObjectOfType<SelectedWeaponsPanel>().UpdateDps();
        FindObjectOfType<SelectedWeaponsPanel>().UpdateAbility();
        FindObjectOfType<SelectedWeaponsPanel>().UpdateTower();
        FindObjectOfType<SelectedWeaponsPanel>().ClearSaveUpdate();
        FindObjectOfType<SelectedWeaponsPanel>().FirstWeaponSlotUpdate();
        FindObjectOfType<SelectedWeaponsPanel>().UpdateEquipedWeapons();
        FindObjectOfType<StoreControl>().MainButtonUpdate();
        FindObjectOfType<MainMenuControl>().UpdateLevelXp();

        // Saving happens only after every refresh, so the written save holds the restored hint
        // setting and the starter unlocks.
        SaveManager.Instance.Save("save");

        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0;
    }

    public void ClearSaveCancel()
    {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0;
    }

}
