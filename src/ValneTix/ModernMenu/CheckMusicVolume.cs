using UnityEngine;

namespace ValneTix.ModernMenu{
	public class CheckMusicVolume : MonoBehaviour {
		AudioSource music;
		AudioSource sfx;

		public void Start() {
			// Needs at least two AudioSources: the first is music, the second the sound-effect
			// preview. Full volume until a value has been saved.
			music = GetComponents<AudioSource>()[0];
			sfx = GetComponents<AudioSource>()[1];
			sfx.loop = false;
			sfx.Stop();
			music.volume = PlayerPrefs.GetFloat("MusicVolume", 1f);
		}

		public void UpdateMusicVolume() {
			music.volume = PlayerPrefs.GetFloat("MusicVolume");
		}

		public void UpdateSFXVolume() {
			sfx.volume = PlayerPrefs.GetFloat("SFXVolume");
			// Plays the preview once per change without restarting one already playing.
			if (!sfx.isPlaying) {
				sfx.Play();
			}
		}
	}
}
