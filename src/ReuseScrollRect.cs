/*
 * Reuses a small pool of item Transforms in a vertical ScrollRect, so a long list needs only
 * enough views to cover the window. A host implementing IReuseScrollRect supplies the sizes, the
 * data count and the views. It is told which view index should now show which data index. On each
 * scroll change, the controller moves the top view below the bottom one, or the bottom view above
 * the top one, until the visible rows are covered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public interface IReuseScrollRect {
    ///获取每个数据项的宽度
    float GetItemWidth();

    ///获取每个数据项的高度
    float GetItemHeight();

    ///数据项水平布局下 可同时现实的行数， 垂直布局下可同时显示的列数
    int GetItemLayoutCount();

    ///获取数据项的间隔
    float GetItemGap();

    ///获取所有的数据量
    int GetAllDataCount();

    ///创建UI数据项
    List<Transform> CreateUIItems(int itemCount);

    ///更新UI显示的数据
    void UpdateItem(int itemIndex, int dataIndex);
}

/// <summary>
/// itemIndex is a view's fixed slot in itemStructs; dataIndex is the row that view shows now.
/// </summary>
public class ItemStruct {
    public int itemIndex;
    public int dataIndex;
    public Transform transform;
}

[RequireComponent(typeof(ScrollRect))]
public class ReuseScrollRectCtrl : MonoBehaviour {
    private IReuseScrollRect reuseScroll;

    List<ItemStruct> itemStructs = new List<ItemStruct>();

    float itemHeight;
    float itemGap;
    float heightAndGap;

    float viewWindowHeight; //显示窗口的高度

    int allDataCount = 0;

    ScrollRect scrollRect;
    RectTransform content;

    List<Transform> uiItems; //UI面板中同时显示的 列|行  数
    /// <summary>
    /// These are the topmost and bottommost views. Views move in ring order, so after a head is
    /// recycled the new head is the view at itemIndex + 1.
    /// </summary>
    ItemStruct headItem;
    ItemStruct tailItem;

    float scrollDragY = 1;
    bool isUp = true;

    public void InitComponent(IReuseScrollRect reuseScroll) {
        scrollRect = GetComponent<ScrollRect>();
        content = scrollRect.content;
        scrollRect.onValueChanged.AddListener(OnScrollRectDrag);
        this.reuseScroll = reuseScroll;
        InitData();        
    }

    //初始化数据
    void InitData() {
        itemHeight = reuseScroll.GetItemHeight();
        itemGap = reuseScroll.GetItemGap();
        heightAndGap = itemHeight + itemGap;
        allDataCount = reuseScroll.GetAllDataCount();
        float contentHeight = heightAndGap * allDataCount;
        content.sizeDelta = new Vector2(content.sizeDelta.x, contentHeight);
        content.anchoredPosition = Vector2.zero;
        viewWindowHeight = scrollRect.GetComponent<RectTransform>().rect.height;
        // Three spare rows let recycling happen off screen. For example, a 500-high window with
        // 100-high rows plus gap gives 5 + 3 = 8 views, capped at the data count.
        int showItemCount = Mathf.CeilToInt(viewWindowHeight / heightAndGap) + 3;
        showItemCount = Mathf.Clamp(showItemCount, 0, allDataCount);
        uiItems = reuseScroll.CreateUIItems(showItemCount);
        InitItems();
    }

    //监听滚动面板移动
    void OnScrollRectDrag(Vector2 normalizedPosition) {
        if (itemStructs.Count == 0) {
            return;
        }
        isUp = scrollDragY > normalizedPosition.y;
        scrollDragY = normalizedPosition.y;
        // At the top this is 0, and at the bottom it is minus (content height − window height). An
        // item's localPosition.y minus diffY is therefore its height relative to the window top.
        float diffY = -Mathf.Clamp01(1f - normalizedPosition.y) * (content.sizeDelta.y - viewWindowHeight);
        while (true) {
            if (isUp) {
                //数据索引最大不能超过 数据长度
                if (tailItem.dataIndex >= allDataCount - 1) {
                    break;
                }
                //必须顶部的item超出可是窗口的大小，才交换
                if ((headItem.transform.localPosition.y - diffY) > heightAndGap * 2) {
                    DownHeadItem();
                    UpdateUIData(tailItem.itemIndex, tailItem.dataIndex);
                    continue;
                }
                break;
            } else {
                //数据索引最小不能小于0
                if (headItem.dataIndex <= 0) {
                    break;
                }
                // This is the mirror rule for upward scrolling: the tail moves up once it drops
                // below the pool's full span from the window top.
                if ((tailItem.transform.localPosition.y - diffY) < -(itemStructs.Count - 1) * heightAndGap) {
                    UpTailItem();
                    UpdateUIData(headItem.itemIndex, headItem.dataIndex);
                    continue;
                }
                break;
            }
        }
    }

    void InitItems() {
        for (int i = 0; i < uiItems.Count; i++) {
            ItemStruct itemStruct = new ItemStruct { itemIndex = i, dataIndex = i, transform = uiItems[i] };
            itemStructs.Add(itemStruct);
            Vector3 position = itemStruct.transform.localPosition;
            position = new Vector3(position.x, -(i * heightAndGap + itemHeight * 0.5f), position.z);
            itemStruct.transform.localPosition = position;
            UpdateUIData(i, i);
        }
        if (itemStructs.Count == 0) {
            return;
        }
        headItem = itemStructs[0];
        tailItem = itemStructs[itemStructs.Count - 1];
    }

    void UpdateUIData(int itemIndex, int dataIndex) {
        reuseScroll.UpdateItem(itemIndex, dataIndex);
    }

    void DownHeadItem() {
        ItemStruct tempItemStruct = headItem;
        // The head view takes the row after the tail's row and is placed one row below it,
        // becoming the new tail.
        tempItemStruct.dataIndex = tailItem.dataIndex + 1;
        Vector3 tempPosition = tailItem.transform.localPosition;
        tempPosition = new Vector3(tempPosition.x, tempPosition.y - heightAndGap, tempPosition.z);
        tempItemStruct.transform.localPosition = tempPosition;
        tailItem = tempItemStruct;

        headItem = itemStructs[(headItem.itemIndex + 1) % itemStructs.Count];
    }

    void UpTailItem() {
        ItemStruct tempItemStruct = tailItem;
        tempItemStruct.dataIndex = headItem.dataIndex - 1;
        Vector3 tempPosition = headItem.transform.localPosition;
        tempPosition = new Vector3(tempPosition.x, tempPosition.y + heightAndGap, tempPosition.z);
        tempItemStruct.transform.localPosition = tempPosition;
        headItem = tempItemStruct;

        // Adding Count before the modulo keeps the index non-negative when the tail is view 0.
        tailItem = itemStructs[(tailItem.itemIndex - 1 + itemStructs.Count) % itemStructs.Count];
    }

    public void ReloadItems() {
        // Every child of content is destroyed, and InitData then asks the host for a fresh pool
        // and data count.
        for (int i = 0; i < content.transform.childCount; i++) {
            Destroy(content.transform.GetChild(i).gameObject);
        }
        itemStructs.Clear();
        InitData();
    }
}
