/*
 * Marks this button's ability as the equipped one by showing circleCheck on every frame that
 * abilityIndex matches the save's equipped index. PlayEffects plays the attached particle system.
 */
using UnityEngine;

public class AbilityPanelButton : MonoBehaviour
{
    [Header("Unity Setup")]
    public CanvasGroup circleCheck;

    public int abilityIndex;

    public void PlayEffects()
    {
        GetComponent<ParticleSystem>().Play();
    }

    void Update()
    {
        if(abilityIndex == SaveManager.Instance.state.equipedAbilityIndex)
        {
            circleCheck.alpha = 1;
        }
        else
        {
            circleCheck.alpha = 0;
            
        }
    }
}
