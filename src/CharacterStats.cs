/*
 * Plain data for one selectable character: id, display name, description and four stat values. The
 * selection screen shows these values on its sliders.
 */
using UnityEngine;

public class CharacterStats
{
    public string characterName { get; set; }
    public string characterDescription { get; set; }
    public float hp { get; set; }
    public float speed { get; set; }
    public float attack { get; set; }
    public float defense { get; set; }
    public int characterId { get; set; }

    /// <summary>
    /// The parameter order is id, name, description, hp, speed, attack, defense; the positional
    /// table in CharacterSelectUIController relies on it.
    /// </summary>
    public CharacterStats(int characterId, string characterName, string characterDescription, float hp, float speed,
        float attack, float defense)
    {
        this.characterId = characterId;
        this.characterName = characterName;
        this.characterDescription = characterDescription;
        this.hp = hp;
        this.speed = speed;
        this.attack = attack;
        this.defense = defense;
    }
}
