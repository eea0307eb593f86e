/*
 * Option button for one control mode. Its circleCheck is visible on every frame the save's
 * controlMode equals controlIndex, and SetControlMode passes that index to the options menu to
 * select it.
 */
using UnityEngine;

public class ControlPanelButton : MonoBehaviour
{
    [Header("Unity Setup")]
    public CanvasGroup circleCheck;
    public OptionsMenu optionsMenu;

    public int controlIndex;

    public void PlayEffects()
    {
        GetComponent<ParticleSystem>().Play();
    }

    void Update()
    {
        if (controlIndex == SaveManager.Instance.state.controlMode)
        {
            circleCheck.alpha = 1;
        }
        else
        {
            circleCheck.alpha = 0;

        }
    }

    public void SetControlMode()
    {
        optionsMenu.SelectControlMode(controlIndex);
    }

}
