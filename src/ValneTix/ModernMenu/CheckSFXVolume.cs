using UnityEngine;

namespace ValneTix.ModernMenu{
	public class CheckSFXVolume : MonoBehaviour {

		public void Start() {
			// A missing key reads as 0, which mutes the source.
			GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFXVolume");
			Debug.Log(PlayerPrefs.GetFloat("SFXVolume"));
		}

		public void UpdateVolume() {
			GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFXVolume");
		}
	}
}
