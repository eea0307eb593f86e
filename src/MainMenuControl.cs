using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu header showing the player's level and xp.
/// </summary>
public class MainMenuControl : MonoBehaviour
{
    [Header("Unity Setup")]
    public Text levelText;
    public Text xpText;

    public void UpdateLevelXp()
    {
        levelText.text = "Lv" + SaveManager.Instance.state.level.ToString();
        xpText.text = SaveManager.Instance.state.xp.ToString();
    }
}
