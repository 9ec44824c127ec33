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
        foreach (Transform tr in t)
        {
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
