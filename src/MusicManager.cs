using UnityEngine;

/// <summary>
/// Controls the music source; volume comes from the saved MusicVolume setting.
/// </summary>
public class MusicManager : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        // spatialBlend 0 plays it as 2D, so the level stays the same wherever the listener is.
        gameObject.GetComponent<AudioSource>().spatialBlend = 0;
        // Full volume until a value has been saved.
        gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("MusicVolume", 1f);
    }

    // Update is called once per frame
    public void Update()
    {
        
    }

    public void ChangeSong(AudioClip song)
    {

        gameObject.GetComponent<AudioSource>().clip = song;
    }

    /// <summary>
    /// Call this after changing the MusicVolume preference so the source picks it up.
    /// </summary>
    public void UpdateVolume()
    {
        gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("MusicVolume");
    }
}
