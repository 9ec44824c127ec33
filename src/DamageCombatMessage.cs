/*
 * Damage message with amount, type, attacker and a root message that DamageSystem processes next.
 */
using UnityEngine;

public class DamageCombatMessage : ICombatMessage
{ 
    public ICombatMessage RootMessage { get; set; }
    
    public float Damage { get; set; }
    public DamageType DamageType { get; set; }
    
    public GameObject Attacker { get; set; }
}
