/*
 * Plays a character's sound effects through two 3D audio sources added in Start. One source loops
 * the walk clip, which the walk methods start and pause. The other plays one-shot jump, skill and
 * primary-attack clips. Both read the saved SFXVolume once, so the play methods need Start to have
 * run first.
 */
using UnityEngine;

// Created to facilitate the audio needs for specific signatures of the characters
public class CharacterSFX : MonoBehaviour
{
    public AudioClip walkSound;
    public AudioClip hitSound;
    public AudioClip hurtSound;
    public AudioClip jumpSound;
    public AudioClip skillSound;
    /// <summary>
    /// With three clips, successive calls play clips 0, 1, 2, then 0 again.
    /// </summary>
    public AudioClip[] primaryAttackSounds;
    private AudioSource walkingAudioSource;
    private AudioSource otherAudioSource;
    private float volume;
    private int primaryAttackLoopIndex = 0;

    void Start()
    {
        // Full volume until a value has been saved.
        volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
        walkingAudioSource = gameObject.AddComponent<AudioSource>();
        otherAudioSource = gameObject.AddComponent<AudioSource>();
        otherAudioSource.volume = volume;
        walkingAudioSource.volume = volume;
        walkingAudioSource.playOnAwake = false;
        // Both sources are fully 3D, so loudness falls with distance from the listener: footsteps
        // fade out by 6 units, other sounds by 10.
        walkingAudioSource.spatialBlend = 1.0f;
        otherAudioSource.spatialBlend = 1.0f;
        walkingAudioSource.minDistance = 1f;
        otherAudioSource.minDistance = 1f;
        walkingAudioSource.maxDistance = 6f;
        otherAudioSource.maxDistance = 10f;
        // Looping lets a single PlayWalkSound call keep footsteps going until StopWalkSound pauses
        // the source.
        walkingAudioSource.loop = true;
        walkingAudioSource.clip = walkSound;
    }

    public void PlayPrimaryAttackSound()
    {
        if (primaryAttackSounds != null && primaryAttackSounds.Length > 0)
        {
            // PlayOneShot lets attack, jump and skill clips overlap on this one source.
            otherAudioSource.PlayOneShot(primaryAttackSounds[primaryAttackLoopIndex]);
            primaryAttackLoopIndex++;
            if (primaryAttackLoopIndex >= primaryAttackSounds.Length)
            {
                //RESET
                primaryAttackLoopIndex = 0;
            }
        }
    }

    public void PlayWalkSound()
    {
        if (walkSound)
        {
            walkingAudioSource.Play();
        }
    }

    public void StopWalkSound()
    {
        if (walkingAudioSource.isPlaying)
        {
            walkingAudioSource.Pause();
        }
    }

    public void PlaySkillSound()
    {
        if (skillSound)
        {
            otherAudioSource.PlayOneShot(skillSound);
        }
    }

    public void PlayJumpSound()
    {
        if (jumpSound)
        {
            otherAudioSource.PlayOneShot(jumpSound);
        }
    }
}
