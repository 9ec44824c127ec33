/*
 * A tooltip label that stays hidden until Show places it beside the mouse and fills in its text;
 * Hide makes it invisible again.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class ToolTips : MonoBehaviour
{

    public TextMeshProUGUI toolTipText;
    public CanvasGroup toolTipsCanvasGroup;

    private Vector2 toolTipOffset = new Vector2(-15,10);

    public Canvas canvas;

    void Start()
    {
        // These overwrite any values set in the inspector with components on this same object.
        toolTipText = GetComponent<TextMeshProUGUI>();
        toolTipsCanvasGroup = GetComponent<CanvasGroup>();

        toolTipsCanvasGroup.alpha = 0;
        toolTipsCanvasGroup.blocksRaycasts = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void Show(string text)
    {
        // A null camera suits a Screen Space - Overlay canvas; the point comes back in the
        // canvas's local space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                                                                Mouse.current.position.ReadValue(), null,
                                                                out var localPoint);
        // The offset moves the tooltip 15 units left of the cursor and 10 units up.
        SetLocalPosition(localPoint+toolTipOffset);
        toolTipText.text = text;
        toolTipsCanvasGroup.alpha = 1;
        toolTipsCanvasGroup.blocksRaycasts= true;
    }

    public void Hide()
    {
        toolTipsCanvasGroup.alpha = 0;
        toolTipsCanvasGroup.blocksRaycasts = false;
    }


    /// <summary>
    /// A Vector2 argument converts to a Vector3 with z = 0.
    /// </summary>
    public void SetLocalPosition(Vector3 postion)
    {
        transform.localPosition = postion;
    }
    
}
