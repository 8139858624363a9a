/*
 * Recycles a small pool of item views to show a long scrolling list. InitTableView2 sizes the pool
 * to the visible count plus extraBuffer, resets the scroll view, and calls RepositionList.
 * RepositionList lays the pool out in cells, decides whether scrolling is enabled, and binds each
 * view to a data index through ItemSetDelegate. When a view reports it is invisible,
 * ItemIsInvisible moves views from one end of the bound range to the other, a pool span away, and
 * rebinds them. dataTracker maps each bound data index to the pool slot showing it, and every bind
 * or move keeps it in step.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class InfiniteListPopulator : MonoBehaviour
{

	private const string listItemTag = "listItem";
	private const string listSectionTag = "listSection";
	
	public enum OrderingType { Vertical, Horizontal };
	public OrderingType orderingType;
	
	public delegate void PopulateListItemWithIndex (Transform item, int dataIndex);
	public PopulateListItemWithIndex ItemSetDelegate;
	
	public delegate void InfiniteItemIsPressed (int itemDataIndex,bool isDown);
	public delegate void InfiniteItemIsClicked (int itemDataIndex);
	
	public Transform itemPrefab;
	public Transform sectionPrefab;
	public UITable table;
	public UIScrollView draggablePanel;
	public UIPanel scrollViewPanel;
	public Transform scrollIndicator;
	public bool enableLog = true;
	public UIWidget.Pivot itemPrefabPivot = UIWidget.Pivot.Center;
	
	public float cellHeight = 94.0f;
	public float cellWidth = 94.0f;
	//Size of the pool
	private int poolSize = 6;
	//The pool containing the items
	private List<Transform> itemsPool = new List<Transform>();

   	//Current row or column; Used to know where is the user cursor in the data list
	private int scrollCursor;
	//No. starting index of the list
	private int startIndex;
    public bool restrictionItemCount = true;
	/// <summary>
	/// numberOfSections and sectionsIndices drive the conversion between list positions and real
	/// data indices; InitTableView2 resets the count to 0, which makes both conversions return
	/// their input unchanged.
	/// </summary>
	private int numberOfSections = 0;
	//Extra buffer
	public int extraBuffer = 5;

	//What items are in the pool
	private System.Collections.Hashtable dataTracker = new Hashtable ();
	//he data recieved from the custom Data Populator container
	private ArrayList originalData = new ArrayList ();
 
    // 전체 아이템 갯수
    private int _dataCount;
    // 첫번째 item와 마지막 item간의 차이값.
    private float _offsetChange;
    //아이템의 전체 수량이 poolSize보다 작을때 체크할 변수
    private int curDataCount;
    // 보여질 아이템의 수량
    private int maxShowItemCount;
    //마지막 아이템을 무조건 보여줄지에 대한 변수
    private bool alwaysShowLastItem;
    //용병 정보 보기에 대한 변수
    public bool heroDetailTootip = false;
    private List<int> sectionsIndices = new List<int>();

	public void OnDisable()
	{
	}

	/// <summary>
	/// Only logs a missing prefab or a prefab without the listItem tag; the list can still be used
	/// afterwards.
	/// </summary>
	private void Start ()
	{
		if (itemPrefab == null) {
			Debug.LogError ("InfiniteListPopulator:: itemPrefab is not assigned");
			return;
		} else {
			if (!itemPrefab.tag.Equals (listItemTag)) {
				Debug.LogError ("InfiniteListPopulator:: itemPrefab tag should be listItem");
				return;
			}
		}
	}
	
	void Update ()
	{
	}

	public List<Transform> ItemPool {
		get {
			return itemsPool;
		}
	}

    /// <summary>
    /// Starts true, so the first ItemIsInvisible call always waits one frame before doing its work.
    /// </summary>
    bool isUpdatingList = true;

    public void SetStartIndex(int inStartIndex)
    {
        // Converts to a list position with GetJumpIndexForItem; InitTableView2 later sets
        // startIndex straight from its own argument, replacing this value.
        this.startIndex = GetJumpIndexForItem(inStartIndex);
    }

	// dataCount;			// 생성할 list 총 개수
	// inStartIndex;		// item 생성을 시작할 index (items의 객체 리스트를 기준으로 한 인덱스)
	// iMaxShowItemCount;	// 한 화면에 보여지는 item 개수
	// bAlwaysShowLastItem; // item 개수가 maxshow보다 작아서 스크롤이 안될 때 잔상을 남길 것인지 (EditHeroPage만 false 나머지는 다 true)
	// bRepositionList;		// 리포지션 할 것인지 (처음 리스트 생성시 포지션잡고, 스크롤 후 다른데이터로 셋팅시에는 포지션 안잡음)
	public void InitTableView2(int dataCount,int inStartIndex,int iMaxShowItemCount , PopulateListItemWithIndex delItemSetDelegate,bool bAlwaysShowLastItem = true, bool bRepositionList = true)
	{
        // The scroll view and its clip offset go back to the origin so the new layout starts from
        // the beginning of the list.
        draggablePanel.SetDragAmount(0,0,false);
               
        draggablePanel.gameObject.transform.localPosition = Vector3.zero;
        draggablePanel.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;        

		_dataCount = dataCount;
		// Must be set before RefreshPool, which sizes the pool from curDataCount.
		curDataCount = iMaxShowItemCount;

		// The pool is rebuilt only when it is empty or its size differs from the visible count
		// plus extraBuffer; with 6 visible and extraBuffer 5 it holds 11 views, and a later call
		// with the same count reuses them.
		if (itemsPool.Count == 0 || (itemsPool.Count != (iMaxShowItemCount + extraBuffer))) {
			RefreshPool ();		
		}
        ResetPool();

		alwaysShowLastItem = bAlwaysShowLastItem;
		ItemSetDelegate = delItemSetDelegate;
		startIndex = inStartIndex;
		scrollCursor = inStartIndex;
		maxShowItemCount = iMaxShowItemCount;

		// Cleared before any binding, because InitListItemWithIndex uses Hashtable.Add, which
		// throws on a data index that is already tracked.
		dataTracker.Clear ();
		numberOfSections = 0;
		// RepositionList is called by name through Invoke, so renaming it breaks this path.
		// CancelInvoke drops a pending call from an earlier init. With bRepositionList set, layout
		// waits 0.1 seconds; otherwise it runs immediately.
		if(bRepositionList){
			CancelInvoke ("RepositionList");
			Invoke ("RepositionList", 0.1f);
		} else {
			CancelInvoke ("RepositionList");
			RepositionList ();
		}
	}
	
	void RepositionList ()
	{
        table.Reposition ();

        draggablePanel.SetDragAmount(0f, 0f,false);
        draggablePanel.gameObject.transform.localPosition = Vector3.zero;
        draggablePanel.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        // itemOver is how far curDataCount exceeds maxShowItemCount, counted only when
        // alwaysShowLastItem is set; each view's cell index is shifted back by that amount.
        int itemOver = 0;
        if (alwaysShowLastItem)
        {
            if (curDataCount > maxShowItemCount)
            {
                itemOver = curDataCount - maxShowItemCount;
            }
        }
        else
        {
            itemOver = 0;
        }
		int currentIndex = 0;    
        for (int i = 0; i < itemsPool.Count; i++)
		{            
            currentIndex = i - itemOver;

            Transform item = itemsPool [i];

			if (orderingType == OrderingType.Vertical) {
				if (itemPrefabPivot == UIWidget.Pivot.Center) {
					// Centre pivot lays cells out in rows of table.columns: with 2 columns and
					// 94-unit cells, index 5 is column 1, row 2, at (94, -188).
					item.localPosition = new Vector3 (((currentIndex) % (table.columns)) * cellWidth, -((currentIndex) / (table.columns)) * cellHeight, item.localPosition.z);
				} else { 
                    // Other pivots use a single column offset by half a cell, so with cellHeight
                    // 94 index 0 sits at y -47 and index 1 at y -141.
                    item.localPosition = new Vector3(item.localPosition.x, -((cellHeight / 2) + (currentIndex * cellHeight)), item.localPosition.z);
                }

			} else if ((orderingType == OrderingType.Horizontal)) {
				if (itemPrefabPivot == UIWidget.Pivot.Center) {
                    // Sets x from the index alone. Index 2 with cellWidth 94 lands at x = 188.
                    item.localPosition = new Vector3(currentIndex * cellWidth, 0, item.localPosition.z);
				} else { 
                    item.localPosition = new Vector3(currentIndex * cellWidth, -(cellHeight/2) , item.localPosition.z);
                }
					
			}
		}

        switch (orderingType) {
            case OrderingType.Vertical:
            {
                UIScrollView verticalScrollView = this.GetComponent<UIScrollView>();

                // No data disables scrolling, and at least a pool's worth of data enables it.
                // Otherwise scrolling is off when the last item's y minus one cellHeight is not
                // below minus the view height; for example, y -188, cellHeight 94 and view height
                // 400 give -282 >= -400, so scrolling is disabled.
                if (_dataCount == 0)
                {
                    verticalScrollView.enabled = false;
                }
                else if ( _dataCount >= ItemPool.Count)
                {
                    verticalScrollView.enabled = true;
                }
                else if (ItemPool[_dataCount - 1].localPosition.y - cellHeight >= -verticalScrollView.panel.GetViewSize().y)
                {
                    verticalScrollView.enabled = false;
                }
                else
                {
                    verticalScrollView.enabled = true;
                }
            }
                break;
            case OrderingType.Horizontal:
            {
                // This is the x span from the first pool view to the last;
                // PrepareListItemWithIndex adds one cellWidth to it to move a view by one pool
                // width. With 11 views and cellWidth 94 the span is 940 and a move is 1034.
                _offsetChange = ItemPool[ItemPool.Count - 1].localPosition.x - ItemPool[0].localPosition.x;

                UIScrollView horizontalScrollView = this.GetComponent<UIScrollView>();

                // This branch only ever enables scrolling; with no data, or a short list that
                // fails the test, the enabled state is left as it was.
                if (_dataCount == 0)
                {

                }
                else if (_dataCount >= ItemPool.Count)
                {
                    horizontalScrollView.enabled = true;
                }
                else if (ItemPool[_dataCount - 1].localPosition.x + cellWidth < -horizontalScrollView.panel.GetViewSize().x)
                {
                    horizontalScrollView.enabled = true;
                }
            }
                break;
        }
        
        if (fixGridY)
        {
            table.transform.localPosition = new Vector3(table.transform.transform.localPosition.x, -18f, table.transform.localPosition.z);
        }
        // Pool slot k is bound to data index startIndex + k. Binding stops at the end of the data
        // or when GetItemFromPool returns null past poolSize, so at most poolSize views are bound.
        int poolindex = 0;
        for (int i = startIndex; i < _dataCount; i++)
        {
            Transform item = GetItemFromPool (poolindex);
            if (item != null) {
                InitListItemWithIndex(item, i, poolindex);
                poolindex++;
            }else{            
                break;
            }            
        }        
    }

    public bool fixGridY = true;
          
    void InitListItemWithIndex (Transform item, int dataIndex, int poolIndex)    
    {
        item.GetComponent<InfiniteItemBehavior> ().itemDataIndex = dataIndex;
        item.GetComponent<InfiniteItemBehavior> ().listPopulator = this;
        
        item.GetComponent<InfiniteItemBehavior> ().panel = draggablePanel.panel;
        item.name = "item" + dataIndex;

        // ItemSetDelegate is assigned in InitTableView2 before any layout runs, and it fills the
        // view's content for dataIndex.
        ItemSetDelegate(item, dataIndex);

        // Records the data index against itemNumber, the view's fixed pool slot from RefreshPool;
        // ItemIsInvisible uses this to find views by data index.
        dataTracker.Add (itemsPool [poolIndex].GetComponent<InfiniteItemBehavior> ().itemDataIndex, itemsPool [poolIndex].GetComponent<InfiniteItemBehavior> ().itemNumber);
    }

	/// <summary>
	/// Moves a view to newIndex's cell, a pool span away, and rebinds it. In the vertical case a
	/// lower index moves it up, and in the horizontal case left.
	/// </summary>
	void PrepareListItemWithIndex (Transform item, int newIndex, int oldIndex)    
	{
		
		Transform itemPrefab = item;
		if (orderingType == OrderingType.Vertical) {
		    // The view goes to newIndex's cell as RepositionList lays it (data index startIndex in
		    // cell 0; table.columns cells a row with the centre pivot, one otherwise). With 2 columns
		    // and 11 views, cell 0 (row 0, column 0) goes to cell 11 (row 5, column 1).
		    int columns = (itemPrefabPivot == UIWidget.Pivot.Center) ? table.columns : 1;
		    if(newIndex < oldIndex){			    
                Vector3 tposition = itemPrefab.localPosition;
                tposition.x -= ((oldIndex - startIndex) % columns - (newIndex - startIndex) % columns) * cellWidth;
                tposition.y += ((oldIndex - startIndex) / columns - (newIndex - startIndex) / columns) * cellHeight;
                itemPrefab.localPosition = tposition;
		    }else{
                Vector3 tposition = itemPrefab.localPosition;
                tposition.x += ((newIndex - startIndex) % columns - (oldIndex - startIndex) % columns) * cellWidth;
                tposition.y -= ((newIndex - startIndex) / columns - (oldIndex - startIndex) / columns) * cellHeight;
                itemPrefab.localPosition = tposition;
		    }
		} else if (orderingType == OrderingType.Horizontal) {
            if (newIndex < oldIndex) {
                Vector3 tposition = itemPrefab.localPosition;
                tposition.x -= _offsetChange + cellWidth;
                itemPrefab.localPosition = tposition;
            }
            else
            {
                Vector3 tposition = itemPrefab.localPosition;
                tposition.x += _offsetChange + cellWidth;
                itemPrefab.localPosition = tposition;
            }
		}
		item.GetComponent<InfiniteItemBehavior> ().itemDataIndex = newIndex;
		item.name = "item" + newIndex;

		ItemSetDelegate(item, newIndex);
		// The tracker entry moves with the view: the pool slot is read under oldIndex before that
		// key is removed, and Add throws if newIndex is already tracked.
		dataTracker.Add (newIndex, ((int)dataTracker [oldIndex]));
		dataTracker.Remove (oldIndex);
	}


    public IEnumerator ItemIsInvisible (int itemNumber)
    {               
        // Waits a single frame when another update is flagged, then continues regardless.
        if (isUpdatingList) {
            yield return null;
        }

        isUpdatingList = true;

        // Recycling happens only when there is more data than views; shorter lists stay as bound.
        if (_dataCount > poolSize)
        {
            Transform item = itemsPool[itemNumber];
            int itemDataIndex = 0;

            // itemNumber is a pool slot; a view without the listItem tag is treated as data index
            // 0.
            if (item.tag.Equals(listItemTag))
            {
                itemDataIndex = item.GetComponent<InfiniteItemBehavior>().itemDataIndex;
            }

            int indexToCheck = 0;
            InfiniteItemBehavior infItem = null;
            // Scrolling forward: if the next data index is bound and visible, the walk starts
            // extraBuffer / 2 indices behind this one and goes down. With extraBuffer 5 and index
            // 10, integer division gives a start of 8. Each invisible bound view is sent poolSize
            // indices ahead while that stays inside the data.
            if (dataTracker.ContainsKey(itemDataIndex + 1))
            {
                infItem = itemsPool[(int)dataTracker[(itemDataIndex + 1)]].GetComponent<InfiniteItemBehavior>();
                if (infItem != null && infItem.verifyVisibility() == true)
                {
                    // 보이는 item이 마지막 여유분 기준으로 앞인덱스 계산					
                    indexToCheck = itemDataIndex - extraBuffer / 2;
                    if (dataTracker.ContainsKey(indexToCheck))
                    {
                        for (int i = indexToCheck; i >= 0; i--)
                        {
                            if (dataTracker.ContainsKey(i))
                            {
                                infItem = itemsPool[(int)dataTracker[i]].GetComponent<InfiniteItemBehavior>();
                                if (infItem != null && infItem.verifyVisibility() == false)
                                {
                                    item = itemsPool[(int)dataTracker[i]];
                                    if (((i + poolSize) < _dataCount) && (i > -1))
                                    {                                        
                                        PrepareListItemWithIndex(item, (i + poolSize), i); //정면위치 조정.
                                    }
                                }
                            }
                            else
                            {
                                // The first unbound index ends the walk, and scrollCursor is set
                                // one index before the reporting item.
                                scrollCursor = itemDataIndex - 1;
                                break;
                            }
                        }
                    }
                }
            }
            // Scrolling back mirrors the forward case: the walk starts extraBuffer / 2 indices
            // ahead and goes up, sending each invisible bound view poolSize indices back while the
            // result stays at or above 0.
            if (dataTracker.ContainsKey(itemDataIndex - 1))
            {
                infItem = itemsPool[(int)dataTracker[(itemDataIndex - 1)]].GetComponent<InfiniteItemBehavior>();
                if (infItem != null && infItem.verifyVisibility() == true)
                {
                    // 보이는 item이 첫번째 여유분 기준으로 뒤 인덱스 계산
                    indexToCheck = itemDataIndex + extraBuffer / 2;
                    if (dataTracker.ContainsKey(indexToCheck))
                    {
                        for (int i = indexToCheck; i < _dataCount; i++)
                        {
                            if (dataTracker.ContainsKey(i))
                            {
                                infItem = itemsPool[(int)dataTracker[i]].GetComponent<InfiniteItemBehavior>();
                                if (infItem != null && infItem.verifyVisibility() == false)
                                {
                                    item = itemsPool[(int)dataTracker[i]];
                                    if (((i - poolSize) > -1) && (i < _dataCount))
                                    {
                                        PrepareListItemWithIndex(item, (i - poolSize), i);
                                    }                                    
                                }
                            }
                            else
                            {
                                scrollCursor = itemDataIndex + 1;
                                break;
                            }
                        }
                    }
                }
            }
        }
        isUpdatingList = false;
    }

    public void SetSelfPanel()
    {
        if (draggablePanel.panel == null)
        {
            draggablePanel.SetPanel(this.scrollViewPanel);
        }
    }

    private int GetJumpIndexForItem(int itemDataIndex)
    {
        // Scans from the last section down and adds i + 1 at the first section index below
        // itemDataIndex; with sectionsIndices [3, 7], 8 becomes 10, 5 becomes 6, and 3 stays 3.
        if (numberOfSections > 0 && itemDataIndex > sectionsIndices[0])
        {
            for (int i = numberOfSections - 1; i >= 0; i--)
            {
                if (itemDataIndex > sectionsIndices[i])
                {
                    itemDataIndex = itemDataIndex + i + 1;
                    break;
                }
            }
        }
        return itemDataIndex;
    }
	
	public int GetRealIndexForItem(int itemDataIndex){
		// Reverses GetJumpIndexForItem by subtracting i + 1: with [3, 7], 10 becomes 8 and 4
		// becomes 3.
		if (numberOfSections > 0 && itemDataIndex > sectionsIndices [0]) {
			for (int i = numberOfSections - 1; i >= 0; i--) {
				if (itemDataIndex > sectionsIndices [i]) {
					itemDataIndex = itemDataIndex - (i + 1);
					break;
				}
			}
		}
		return itemDataIndex;
	}
	
	public event InfiniteItemIsPressed InfiniteItemIsPressedEvent; 
	public void itemIsPressed(int itemDataIndex,bool isDown){
		// Listeners receive the real data index, not the list position.
		itemDataIndex = GetRealIndexForItem(itemDataIndex);
		if(InfiniteItemIsPressedEvent != null){
			InfiniteItemIsPressedEvent(itemDataIndex,isDown);
		}
	}
	
	public event InfiniteItemIsClicked InfiniteItemIsClickedEvent;   
	public void itemClicked(int itemDataIndex){
		itemDataIndex = GetRealIndexForItem(itemDataIndex);
		if(InfiniteItemIsClickedEvent != null){
			InfiniteItemIsClickedEvent(itemDataIndex);
		}
	}

	///For Efficient Memory Usage
	public Transform GetItemFromPool (int i)
	{
		// Bounded by poolSize rather than the list's Count; a null result is how RepositionList's
		// binding loop knows the pool is used up. The view is activated as it is handed out.
		if (i >= 0 && i < poolSize)
        {		
			itemsPool [i].gameObject.SetActive (true);
			return itemsPool [i];
		}	
		return null;
	}

    void ResetPool()
    {
        // Assumes the pool already holds poolSize views; InitTableView2 calls RefreshPool first
        // when it does not.
        for (int i = 0; i < poolSize; i++)
        {
            itemsPool[i].gameObject.SetActive(false);
        }
    }

    void RefreshPool()
	{
        poolSize = curDataCount + extraBuffer;

		for (int i = 0; i < itemsPool.Count; i++)
        {
			// Old views are destroyed and the list is cleared, so no earlier view stays in the
			// pool.
			Destroy (itemsPool [i].gameObject);            
        }

		itemsPool.Clear ();
		
		for (int i = 0; i < poolSize; i++) {
            Transform itemPrefabTmp = Instantiate(itemPrefab) as Transform;
            itemPrefabTmp.gameObject.SetActive(false);
            // itemNumber is the slot index that dataTracker values and the itemsPool lookups in
            // ItemIsInvisible rely on.
            itemPrefabTmp.GetComponent<InfiniteItemBehavior>().itemNumber = i;    
            itemPrefabTmp.GetComponent<InfiniteItemBehavior>().useTooltip = heroDetailTootip;
            itemPrefabTmp.name = "item" + i;
			// Assigning parent keeps the world transform, so the local scale is forced back to one
			// after reparenting.
			itemPrefabTmp.parent = table.transform;
            itemPrefabTmp.transform.localScale = Vector3.one; //필수
            itemsPool.Add(itemPrefabTmp);
		}        
	}    
}
