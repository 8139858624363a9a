/*
 * A mesh effect that tints a UI graphic's vertices from bottomColor to topColor by height.
 * ModifyMesh finds the lowest and highest vertex y, then colours each vertex by its fraction of
 * that span. For example, y 30 in a 0–120 span sits 25% of the way from bottom to top. The new
 * colour replaces the vertex's existing colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    [SerializeField]
    private Color32 topColor = Color.white;
    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        int count = vertexList.Count;
        if (count == 0)
        {
            return;
        }
        float bottomY, topY;
        bottomY = topY = vertexList[0].position.y;

        // The first vertex seeds both bounds, so each later y needs only one comparison per side.
        for (int i = 1; i < count; i++)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        UIVertex uiVertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; ++i)
        {
            vh.PopulateUIVertex(ref uiVertex, i);
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
            vh.SetUIVertex(uiVertex, i);
        }
    }
}
