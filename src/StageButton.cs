using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage select entry; a stage can be played once every stage before it is cleared.
/// </summary>
public class StageButton : MonoBehaviour
{
    [Header("Unity Setup")]
    public Button button;

    public int stageIndex;

    public void UpdateButton()
    {
        button.interactable = stageIndex <= SaveManager.Instance.state.stagesCleared;
    }
}
