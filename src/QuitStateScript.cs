/*
 * On start, frees loaded assets that nothing references any more, through
 * Resources.UnloadUnusedAssets.
 */
using UnityEngine;
using UnityEngine.UI;


public class QuitStateScript : MonoBehaviour
{

    private void Start()
    {
        Resources.UnloadUnusedAssets();
    }

    private void Update()
    {
        


    }




}
