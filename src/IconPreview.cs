using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class IconPreview : MonoBehaviour
{

    public Sprite[] icons;
    private GameObject icon;

    private void Awake()
    {
        
        
        // Creates one Image child per sprite, named icon0, icon1 and so on, in array order. This
        // runs in Awake, so the children exist before any Start.
        for (int i = 0; i < icons.Length; i++)
        {
            icon = new GameObject("icon" + i);

            //make it to be child of the panel game object;
            icon.transform.SetParent(gameObject.transform);
        
            //adding image
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();
            icon.GetComponent<Image>().sprite = icons[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
