/*
 * Shortcuts for the width and height of a RectTransform's rect, in its local units.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }
}
