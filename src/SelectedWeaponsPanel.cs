/*
 * Refreshes the loadout panel from the save held by SaveManager.Instance, with each method
 * covering one part: equipped sprites, lock marks, weapon slots or total damage per second. Saved
 * indexes pick entries straight from the art and damage arrays, so they must lie within those
 * arrays' bounds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loadout panel: the equipped ability, tower and weapons, lock marks on what is not owned, and the
/// equipped weapons' damage per second.
/// </summary>
public class SelectedWeaponsPanel : MonoBehaviour
{
    [Header("Art")]
    public Sprite[] abilitySprites;
    public Sprite[] towerSprites;
    public Sprite[] weaponSprites;
    public float[] weaponDps;

    [Header("Unity Setup")]
    public Image currentAbilityImage;
    public Image currentTowerImage;
    public Image[] weaponSlotImages;
    public Text dpsText;
    public GameObject[] abilityLocks;
    public GameObject[] towerLocks;
    public GameObject[] weaponLocks;

    public void UpdateCurrentAbility()
    {
        currentAbilityImage.sprite = abilitySprites[SaveManager.Instance.state.equipedAbilityIndex];
    }

    public void UpdateCurrentTower()
    {
        currentTowerImage.sprite = towerSprites[SaveManager.Instance.state.equipedTowerIndex];
    }

    public void UpdateAbility()
    {
        ShowLocks(abilityLocks, SaveManager.Instance.IsAbilityOwned);
    }

    public void UpdateTower()
    {
        ShowLocks(towerLocks, SaveManager.Instance.IsTowerOwned);
    }

    public void ClearSaveUpdate()
    {
        ShowLocks(weaponLocks, SaveManager.Instance.IsWeaponOwned);
    }

    // Lock i shows while item i is not owned.
    static void ShowLocks(GameObject[] locks, System.Func<int, bool> isOwned)
    {
        // With an owned mask of 5 and four locks, locks 1 and 3 show while 0 and 2 hide.
        for (int i = 0; i < locks.Length; i++)
        {
            locks[i].SetActive(!isOwned(i));
        }
    }

    public void FirstWeaponSlotUpdate()
    {
        weaponSlotImages[0].sprite = weaponSprites[SaveManager.Instance.state.equipedWeapons[0]];
    }

    public void UpdateEquipedWeapons()
    {
        int[] equiped = SaveManager.Instance.state.equipedWeapons;

        // Walks the slot images and reads the saved weapon for the same slot, so the saved array
        // needs at least as many entries as there are images.
        for (int i = 0; i < weaponSlotImages.Length; i++)
        {
            // An empty slot hides its image.
            weaponSlotImages[i].gameObject.SetActive(equiped[i] >= 0);

            if (equiped[i] >= 0)
            {
                weaponSlotImages[i].sprite = weaponSprites[equiped[i]];
            }
        }
    }

    public void UpdateDps()
    {
        float dps = 0;

        // Empty slots (-1) add nothing; with equipped weapons 0 and 3 and damages 12, 20, 35 and
        // 50, the text reads 62.
        foreach (int weapon in SaveManager.Instance.state.equipedWeapons)
        {
            if (weapon >= 0)
            {
                dps += weaponDps[weapon];
            }
        }

        dpsText.text = dps.ToString();
    }
}
