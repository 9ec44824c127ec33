using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviourPun
{
    public Slider slider;   // Slider to be used in forming health bars

    // Call when health bar is instantiated
    private void Start()
    {

    }

    // Method to set maximum health of health bar.
    public virtual void SetMaxHealth(float health)
    {
        // maxValue goes first because the slider clamps value to its range; the other order would
        // cap a raised maximum at the old one.
        slider.maxValue = health;    // Set health bar's max value
        slider.value = health;   // Set health bar's current value to max value (set to max)
    }

    // Method to set the current health of the health bar
    public virtual void SetHealth(float health)
    {
        slider.value = health;   // Set health bar's current value to input value
    }

}
