using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthBar : HealthBar
{
    public Gradient gradient;   // Gradient the health bar will follow
    public Image fill;  // Fill to change color of health bar

    // Method to set max health of the enemy health bar.
    public override void SetMaxHealth(float max)
    {
        slider.maxValue = max;   // Set health bar's maximum value
        slider.value = max;  // Set health bar's current value to maximum value (set to max)

        // normalizedValue is 1 after filling, so this takes the gradient's colour at time 1.
        fill.color = gradient.Evaluate(slider.normalizedValue);    // Set bar to first color in gradient

    }

    // Method to set cuttent health of the enemy health bar.
    public override void SetHealth(float health)
    {
        slider.value = health;   // Set health bar's current value to input value

        // The colour follows the fraction left: 25 of 100 evaluates the gradient at 0.25.
        fill.color = gradient.Evaluate(slider.normalizedValue);    // Change color of health bar based on current health

    }

}
