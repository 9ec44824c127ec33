/*
 * Counts down five cooldown timers, four for abilities and one for a portal, by frame time. It
 * publishes them as ready flags for other code and as a number on each CoolDownUI. A Start method
 * begins a timer at its maximum, and Update subtracts deltaTime from all of them. SetZero then
 * clamps expired timers to zero and sets the matching flags. Ability maxima come from the
 * CharacterStatsMonoBehaviour found among the children at Start, while the portal keeps a fixed 15
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoolDownManager : MonoBehaviour
{
    public CoolDownUI PrimaryAbilityCooldown;
    public CoolDownUI SecondaryAbilityCooldown;
    public CoolDownUI TertiaryAbilityCooldown;
    public CoolDownUI QuaternaryAbilityCooldown;
    public CoolDownUI PortalCoolDown;

    /// <summary>
    /// Defaults used only until Start replaces them with the character stats.
    /// </summary>
    private float PrimaryCooldownMax = 1;
    private float SecondaryCooldownMax = 1;
    private float TertiaryCooldownMax = 1;
    private float QuaternaryCooldownMax = 1;
    /// <summary>
    /// SetMaxes never overwrites this, so the portal always waits 15 seconds.
    /// </summary>
    private float PortalCoolDownMax = 15;

    private float CurrentPrimaryCooldown = 0;
    private float CurrentSecondaryCooldown = 0;
    private float CurrentTertiaryCooldown = 0;
    private float CurrentQuaternaryCooldown = 0;
    private float CurrentPortalCoolDown = 0;

    public bool PrimaryReady { get; set; }
    public bool SecondaryReady { get; set; }
    public bool TertiaryReady { get; set; }
    public bool QuaternaryReady { get; set; }
    public bool PortalReady { get; set; }

    void Start()
    {
        CharacterStatsMonoBehaviour csmb = GetComponentInChildren<CharacterStatsMonoBehaviour>();
        SetMaxes(csmb);
        ResetCooldowns();

        // Runs once at Start so that all ready flags are true before the first Update.
        SetZero();
    }

    private void SetMaxes(CharacterStatsMonoBehaviour csmb)
    {
        PrimaryCooldownMax = csmb.PrimaryCooldown;
        SecondaryCooldownMax = csmb.SecondaryCooldown;
        TertiaryCooldownMax = csmb.TertiaryCooldown;
        QuaternaryCooldownMax = csmb.QuaternaryCooldown;
    }

    private void ResetCooldowns()
    {
        CurrentPrimaryCooldown = 0;
        CurrentSecondaryCooldown = 0;
        CurrentTertiaryCooldown = 0;
        CurrentQuaternaryCooldown = 0;
        CurrentPortalCoolDown = 0;
    }

    // Update is called once per frame
    void Update()
    {
        float dT = Time.deltaTime;
        CurrentPrimaryCooldown = CurrentPrimaryCooldown - dT;
        CurrentSecondaryCooldown = CurrentSecondaryCooldown - dT;
        CurrentTertiaryCooldown = CurrentTertiaryCooldown - dT;
        CurrentQuaternaryCooldown = CurrentQuaternaryCooldown - dT;
        CurrentPortalCoolDown = CurrentPortalCoolDown - dT;
        // Must follow the subtraction: a timer at 0.01 with deltaTime 0.016 becomes -0.006, then
        // exactly 0, so the flag turns true and the UI never shows a negative value.
        SetZero();

        UpdateCooldownUI();
    }

    /// <summary>
    /// Restarts from the maximum even while the timer is still running; this method does not check
    /// PrimaryReady itself.
    /// </summary>
    public void StartPrimaryCooldown()
    {
        CurrentPrimaryCooldown = PrimaryCooldownMax;
    }

    public void StartSecondaryCooldown()
    {
        CurrentSecondaryCooldown = SecondaryCooldownMax;
    }

    public void StartTertiaryCooldown()
    {
        CurrentTertiaryCooldown = TertiaryCooldownMax;
    }

    public void StartQuaternaryCooldown()
    {
        CurrentQuaternaryCooldown = QuaternaryCooldownMax;
    }

    public void StartPortalCooldown()
    {
        CurrentPortalCoolDown = PortalCoolDownMax;
    }

    private void UpdateCooldownUI()
    {
        // All five UI references must be assigned, because each one is called every frame.
        PrimaryAbilityCooldown.UpdateCooldown(CurrentPrimaryCooldown);
        SecondaryAbilityCooldown.UpdateCooldown(CurrentSecondaryCooldown);
        TertiaryAbilityCooldown.UpdateCooldown(CurrentTertiaryCooldown);
        QuaternaryAbilityCooldown.UpdateCooldown(CurrentQuaternaryCooldown);
        PortalCoolDown.UpdateCooldown(CurrentPortalCoolDown);
    }

    private void SetZero()
    {
        PrimaryReady = CurrentPrimaryCooldown <= 0;
        SecondaryReady = CurrentSecondaryCooldown <= 0;
        TertiaryReady = CurrentTertiaryCooldown <= 0;
        QuaternaryReady = CurrentQuaternaryCooldown <= 0;
        PortalReady = CurrentPortalCoolDown <= 0;
        CurrentPrimaryCooldown = PrimaryReady ? 0 : CurrentPrimaryCooldown;
        CurrentSecondaryCooldown = SecondaryReady ? 0 : CurrentSecondaryCooldown;
        CurrentTertiaryCooldown = TertiaryReady ? 0 : CurrentTertiaryCooldown;
        CurrentQuaternaryCooldown = QuaternaryReady ? 0 : CurrentQuaternaryCooldown;
        CurrentPortalCoolDown = PortalReady ? 0 : CurrentPortalCoolDown;
    }
}
