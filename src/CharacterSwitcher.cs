/*
 * Holds warrior and archer object references for a switch method whose body is empty.
 */
using Cinemachine;
using UnityEngine;

public class CharacterSwitcher : MonoBehaviour
{
    public GameObject warrior;
    public GameObject archer;

    public void SwitchCharacter()
    {
    }
}
