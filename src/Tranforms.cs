using UnityEngine;

/// <summary>
/// Transform extension helpers.
/// </summary>
public static class Tranforms
{
    /// <summary>
    /// Destroy is deferred to the end of the frame. Use destroyImmediately only where immediate
    /// removal is needed, such as in the editor.
    /// </summary>
    public static void DestroyChildren(this Transform t, bool destroyImmediately = false)
    {
        // From the last child back, so an immediate removal shifts no child still to come.
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Transform tr = t.GetChild(i);
            if (destroyImmediately)
            {
                Object.DestroyImmediate(tr.gameObject);
            }
            else
            {
                Object.Destroy(tr.gameObject);
            }
        }
    }
}
