/*
 * Holds per-character values set in the inspector: base stats, jump force, and a multiplier and
 * cooldown for each of four abilities. It has no behaviour.
 */
using UnityEngine;

public class CharacterStatsMonoBehaviour : MonoBehaviour
{
    public float Hp;
    public float MovementSpeed;
    public float Damage;
    public float Defense;
    public float PrimaryMultiplier;

    public float SecondaryMultiplier;

    public float TertiaryMultiplier;

    public float QuaternaryMultiplier;

    public float JumpForce; 

    public float PrimaryCooldown;
    public float SecondaryCooldown;
    public float TertiaryCooldown;
    public float QuaternaryCooldown;
}
