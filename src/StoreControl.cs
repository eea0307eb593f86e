using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon store; the main button equips the selected weapon when it is owned, else buys it.
/// </summary>
public class StoreControl : MonoBehaviour
{
    [Header("Unity Setup")]
    public Text mainButtonText;

    public int selectedWeapon;

    public void MainButtonUpdate()
    {
        if (SaveManager.Instance.IsWeaponOwned(selectedWeapon))
        {
            mainButtonText.text = "Equip";
        }
        else
        {
            mainButtonText.text = "Buy";
        }
    }
}
