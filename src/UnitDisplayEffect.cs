using UnityEngine;

/// <summary>
/// Inspector data for spawning a prefab, optionally attached to a model link node.
/// </summary>
[System.Serializable]
public class UnitDisplayEffect
{
    /// <summary>
    /// 생성할 프리팹
    /// </summary>
    public GameObject prefab;

    /// <summary>
    /// 3d모델 링크 노드
    /// </summary>
    public ClientGameDefine.LinkNode linkNode;

    /// <summary>
    /// 링크 노드 세팅 유무
    /// </summary>
    public bool isLinkNode;
}
