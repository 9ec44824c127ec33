using UnityEngine;

namespace ValneTix.ModernMenu{
	public class CheckSFXVolume : MonoBehaviour {

		public void Start() {
			// Full volume until a value has been saved.
			GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
			Debug.Log(PlayerPrefs.GetFloat("SFXVolume"));
		}

		public void UpdateVolume() {
			GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFXVolume");
		}
	}
}
