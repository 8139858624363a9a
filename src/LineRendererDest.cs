/*
 * Keeps every child LineRenderer stretched between two moving points. Point 0 follows the start
 * transform plus its offset. Point 1 follows a destination picked once in SetStartValue, either
 * the main camera or the attacker's link node, plus linkOffset. Nothing is updated until
 * SetStartValue has run.
 */
using UnityEngine;

public class LineRendererDest : MonoBehaviour
{
    LineRenderer[] lineRenderers;
    int lineRenderersCount;
    Transform lineRenderStartLinkTrans;
    Vector3 lineRenderStartOffset;
    Transform lineRenderDestLinkTrans;
    public ClientGameDefine.LinkNode linkNode;
    public Vector3 linkOffset;

    void Awake()
    {
        lineRenderers = GetComponentsInChildren<LineRenderer>();
        lineRenderersCount = lineRenderers.Length;
    }

    void Update()
    {
        // Only the start is checked, because SetStartValue assigns the start and destination
        // together.
        if (lineRenderStartLinkTrans)
        {
            for (int i = 0; i < lineRenderersCount; i++)
            {
                // Offsets are rotated by each transform's rotation so they stay fixed in that
                // transform's local frame.
                lineRenderers[i].SetPosition(0, lineRenderStartLinkTrans.position + lineRenderStartLinkTrans.rotation * lineRenderStartOffset);
                lineRenderers[i].SetPosition(1, lineRenderDestLinkTrans.position + lineRenderDestLinkTrans.rotation * linkOffset);
            }
        }
    }

    public void SetStartValue(Transform _targetLinkTransform, Vector3 _targetOffset, UnitBase _attackerTransform)
    {
        lineRenderStartLinkTrans = _targetLinkTransform;
        lineRenderStartOffset = _targetOffset;
        // Falls back to the main camera when linkNode asks for it or there is no attacker.
        if (linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera || _attackerTransform == null)
        {
            lineRenderDestLinkTrans = Camera.main.transform;
        }
        else
        {
            lineRenderDestLinkTrans = _attackerTransform.GetLinkNode(linkNode);
        }
    }
}
