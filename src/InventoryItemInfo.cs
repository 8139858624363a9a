using UnityEngine;

/// <summary>
/// 체력 회복팩 또는 경험치 카드 파일 ( 상단 아이템 정보창. )
/// 전역적인 공통이 되기 때문에 singleton인 ISingleton을 사용하여 처리함.
/// </summary>
public class InventoryItemInfo : ISingleton<InventoryItemInfo>
{
    public UISprite itemImg;
    public UILabel itemName;
    public UILabel itemCount;
    public UILabel itemCost;
    public UILabel desc;

    // 현재 보여지고 있는 하단의 아이템 정보를 가리키는 ID값
    private int currentItemId = 0;
    public int CurrItemUID
    {
        get
        {
            return currentItemId;
        }
    }

    private Vector3 originPos;

    public void Init()
    {
        // Stores the rest position so TweenEnable can snap the panel back to it.
        originPos   =   base.transform.localPosition;
    }

    public void TweenEnable(bool enable)
    {
        TweenPosition tweener = base.GetComponent<TweenPosition>();

        if(tweener != null)
        {
            // A positive delta means the tween last ran forward; toggling makes it face the other
            // way before the reset.
            if(tweener.amountPerDelta > 0) // 트윈의 방향 체크
            {
                tweener.Toggle();
            }
            
            // The tween goes back to its start and the transform to the rest position, so the
            // panel always starts from the same place.
            tweener.tweenFactor     =   0.0f;   // 트윈 진행률
            tweener.enabled         =   enable;
            base.transform.localPosition    =   originPos;
        }
    }

    public void OnShow()
    {
        TweenPosition tweener = base.GetComponent<TweenPosition>();
        if (tweener != null)
        {
            tweener.PlayForward();  // 트윈이 실행됨.
        }
    }

    public void OnHide()
    {
        TweenPosition tweener = base.GetComponent<TweenPosition>();

        if (tweener != null)
        {
            tweener.PlayReverse();
        }
    }
}
