using UnityEngine;

/// <summary>
/// Options panel; it owns the saved control mode.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
    public void SelectControlMode(int index)
    {
        SaveManager.Instance.state.controlMode = index;
        SaveManager.Instance.Save("save");
    }
}
