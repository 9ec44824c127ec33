/// <summary>
/// A message that a hitbox hands to a DamageSystem.
/// </summary>
public interface ICombatMessage
{
}
