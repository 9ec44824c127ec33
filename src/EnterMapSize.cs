/*
 * Loads, checks and saves the map size typed into a text field, storing it in PlayerPrefs under
 * "mapSize" with 7 as the default.
 */
using TMPro;
using UnityEngine;

public class EnterMapSize : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField MapSizeField;
    
    private string mapSize;
    private int mapSizeInt = 7;

    private void Start()
    {
        // Writing the loaded value back at once stores the default on a first run.
        string mapSizeLoaded = PlayerPrefs.GetString("mapSize", "" + mapSizeInt);
        
        //update playerPref
        PlayerPrefs.SetString("mapSize", mapSizeLoaded);
        
        if (isValid(mapSizeLoaded))
        {
            //save mapSize to player field
            mapSize = MapSizeField.text;
            MapSizeField.text = mapSizeLoaded;
            mapSize = mapSizeLoaded;
        }
    }

    public void OnMapSizeChanged()
    {
        if (isValid(MapSizeField.text))
        {
            PlayerPrefs.SetString("mapSize", MapSizeField.text);
            mapSize = MapSizeField.text;
        }
        
    }

    /// <summary>
    /// Accepts odd whole numbers from 3 to 29: "7" passes, "8" fails as even and "31" fails the
    /// upper bound. TryParse also overwrites mapSizeInt, setting it to 0 when parsing fails.
    /// </summary>
    public bool isValid(string size)
    {
        bool canParse = int.TryParse(size, out mapSizeInt );
        bool success = false;

        if (canParse && mapSizeInt%2==1 && mapSizeInt >= 3 && mapSizeInt<30)
        {
            success = true;
        }

        return success;
    }
}
