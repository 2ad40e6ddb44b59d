/*
 * Every frame, including in edit mode, converts the world positions of the Points transforms into
 * the space of Target's parent. It shifts each one by half of Target's width and height and hands
 * the result to the UI line renderer, which is then marked dirty so it redraws.
 */
using UnityEngine.UI.Extensions;
using UnityEngine;

[ExecuteInEditMode]
public class UILineRendererByRectTransforms : MonoBehaviour
{
    public RectTransform Target;

    public UILineRenderer LineRenderer;

    public RectTransform[] Points;

    private void Update()
    {
        var length = Points.Length;

        Vector2[] linePoints = new Vector2[length];

        for (int i = 0; i < length; i++)
        {
            linePoints[i] = this.Target.parent.InverseTransformPoint(Points[i].position);
            linePoints[i].x += Target.GetWidth() / 2;
            linePoints[i].y += Target.GetHeight() / 2;
        }
        LineRenderer.Points = linePoints;
        LineRenderer.SetAllDirty();
    }
}
