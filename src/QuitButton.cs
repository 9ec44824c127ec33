/*
 * Button handler that quits the application; Application.Quit has no effect in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitButton : MonoBehaviour
{

    public void Quit()
    {
        Application.Quit();
    }
}
