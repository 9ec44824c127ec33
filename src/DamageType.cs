/// <summary>
/// Kind of damage a hitbox or projectile deals.
/// </summary>
public enum DamageType
{
    Physical,
    Projectile,
    Fire,
    Ice
}
