/*
 * Virtualised list on a ScrollRect content. A few models are reused across many data rows.
 * ListViewTranCount creates the first model to measure the cell size, then counts the columns,
 * creates the group headers and lays out every data position and header. After that it sizes the
 * content and creates just enough models to cover the viewport. Bind assigns data indices to
 * models and raises ED_UpdateItem for each change. Update calls Bind whenever the content's y
 * position changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 循环列表：挂在 ScrollRect 的 Content 上。只实例化填满可视区域（再多一行备用）的 item 模型，
/// 滚动时把模型挪到可视范围内的数据位置上，并通过 ED_UpdateItem(模型下标, 数据下标) 通知刷新显示。
/// 布局：从 Content 顶部（本地坐标 y = 0）向下排列，每组（groupItemCount 个）前放一个组标题；
/// item 大小取第一个模型的 RectTransform.sizeDelta，组标题大小取标题的 sizeDelta。
/// </summary>
public class ListScrollRect : MonoBehaviour
{
    /// <summary>
    /// Called once per model at creation; the returned Transform is reparented under the content if
    /// needed.
    /// </summary>
    public delegate Transform InstantiateItemDelegate(int modelIndex, int dataIndex);
    public delegate Transform InstantiateGroupDelegate(int groupIndex);
    public delegate void UpdateItemDelegate(int modelIndex, int dataIndex);

    /// <summary> 模型显示的数据发生变化（模型下标，数据下标） </summary>
    public event UpdateItemDelegate ED_UpdateItem;

    private RectTransform mContent;
    private int mDataCount;                     //数据数量
    private int mGroupItemCount;                //每组数量（0：不分组）
    private int mColumn = 1;
    private Vector2 mItemSize;
    private float mRowHeight = 1;

    private List<Transform> mLis_Model = new List<Transform>();         //模型
    private List<int> mLis_ModelData = new List<int>();                 //模型当前显示的数据下标
    private List<Transform> mLis_Group = new List<Transform>();         //组标题
    private List<Vector2> mLis_DataPos = new List<Vector2>();           //每个数据在 Content 中的位置（中心）
    /// <summary>
    /// NaN never equals any position, so the first Update after models exist always rebinds.
    /// </summary>
    private float mLastContentY = float.NaN;

    /// <summary>
    /// 构建列表
    /// </summary>
    /// <param name="count">数据数量</param>
    /// <param name="instantiateItem">实例化一个 item 模型</param>
    /// <param name="groupItemCount">每组数量</param>
    /// <param name="instantiateGroup">实例化一个组标题（组下标）</param>
    public void ListViewTranCount(int count, InstantiateItemDelegate instantiateItem, int groupItemCount = 0, InstantiateGroupDelegate instantiateGroup = null)
    {
        mContent = transform as RectTransform;
        mDataCount = count;
        // Grouping is on only when a header factory is supplied and the group size is positive.
        mGroupItemCount = instantiateGroup != null && groupItemCount > 0 ? groupItemCount : 0;
        // With no data or no item factory, the content collapses to zero height and no models are
        // created.
        if (count <= 0 || instantiateItem == null)
        {
            SetContentHeight(0);
            return;
        }

        //第一个模型立即创建，取其大小
        AddModel(instantiateItem, 0);
        RectTransform first = mLis_Model[0] as RectTransform;
        mItemSize = first != null ? first.sizeDelta : Vector2.zero;
        // Clamped to at least 1 because visibleRows divides by it.
        mRowHeight = Mathf.Max(mItemSize.y, 1);

        //列数：Content 宽度能放下的个数
        mColumn = Mathf.Max(1, Mathf.FloorToInt(mContent.sizeDelta.x / Mathf.Max(mItemSize.x, 1)));

        //组标题
        if (mGroupItemCount > 0)
        {
            // Ceiling division: 25 items in groups of 10 give 3 headers.
            int groupCount = (count + mGroupItemCount - 1) / mGroupItemCount;
            for (int i = 0; i < groupCount; i++)
            {
                Transform group = instantiateGroup(i);
                group.SetParent(transform, false);
                group.localScale = Vector3.one;
                group.gameObject.SetActive(true);
                mLis_Group.Add(group);
            }
        }

        // Layout needs the column count and the headers, so it must run after both are set.
        float height = Layout();
        SetContentHeight(height);

        //填满可视区域 + 一行备用
        int visibleRows = Mathf.CeilToInt(GetViewportHeight() / mRowHeight) + 1;
        // A 1000-high viewport with 200-high rows gives ceil(5) + 1 = 6 rows, and 3 columns then
        // give min(count, 7 × 3 = 21) models.
        int modelCount = Mathf.Min(count, (visibleRows + 1) * mColumn);
        for (int i = 1; i < modelCount; i++)
        {
            AddModel(instantiateItem, i);
        }

        // A forced bind positions and refreshes every model once.
        UpdateShow();
    }

    /// <summary>
    /// 数据在 Content 中的位置
    /// </summary>
    public Vector2 GetAnchoredPositionByDataIndex(int dataIndex)
    {
        if (mLis_DataPos.Count == 0)
        {
            return Vector2.zero;
        }
        // Out-of-range indices are clamped to the first or last data position.
        return mLis_DataPos[Mathf.Clamp(dataIndex, 0, mLis_DataPos.Count - 1)];
    }

    /// <summary>
    /// 按 Content 当前位置把模型重新绑定到可视范围内的数据，并全部刷新
    /// </summary>
    public void UpdateShow()
    {
        Bind(true);
    }

    private void Update()
    {
        if (mContent != null && mLis_Model.Count > 0 && mContent.anchoredPosition.y != mLastContentY)
        {
            // Only changed bindings are refreshed, unlike UpdateShow.
            Bind(false);
        }
    }

    private void AddModel(InstantiateItemDelegate instantiateItem, int dataIndex)
    {
        int modelIndex = mLis_Model.Count;
        Transform model = instantiateItem(modelIndex, dataIndex);
        if (model.parent != transform)
        {
            model.SetParent(transform, false);
        }
        mLis_Model.Add(model);
        // -1 matches no data index, so no model is skipped on its first bind.
        mLis_ModelData.Add(-1);
    }

    /// <summary>
    /// 计算每个数据和组标题的位置，返回总高度
    /// </summary>
    private float Layout()
    {
        mLis_DataPos.Clear();
        float cursor = 0;           //距 Content 顶部的距离
        float rowStart = 0;
        int rowCount = 0;
        for (int d = 0; d < mDataCount; d++)
        {
            // Each group restarts its rows, so the row and column come from the index within the
            // group.
            int indexInGroup = mGroupItemCount > 0 ? d % mGroupItemCount : d;
            if (mGroupItemCount > 0 && indexInGroup == 0)
            {
                if (d > 0)
                {
                    // The next group starts below the previous group's last row. With 4 items per
                    // group, 3 columns, 100-high rows and 50-high headers, group 0's rows start at
                    // 50 and take 2 rows, so the second header starts at 250.
                    cursor = rowStart + rowCount * mRowHeight;
                }
                RectTransform group = mLis_Group[d / mGroupItemCount] as RectTransform;
                float groupHeight = group != null ? group.sizeDelta.y : 0;
                SetPosition(mLis_Group[d / mGroupItemCount], new Vector2(0, -(cursor + groupHeight / 2)));
                cursor += groupHeight;
                rowStart = cursor;
            }
            int row = indexInGroup / mColumn;
            int col = indexInGroup % mColumn;
            rowCount = row + 1;
            // Columns spread symmetrically around x = 0; with 3 columns the offsets are -1, 0 and
            // +1 item widths.
            float x = (col - (mColumn - 1) / 2f) * mItemSize.x;
            // y is negative because the layout grows downward from the content top; the value is
            // the cell centre.
            float y = -(rowStart + row * mRowHeight + mItemSize.y / 2);
            mLis_DataPos.Add(new Vector2(x, y));
        }
        return rowStart + rowCount * mRowHeight;
    }

    private void Bind(bool force)
    {
        mLastContentY = mContent.anchoredPosition.y;
        int modelCount = mLis_Model.Count;
        if (modelCount == 0)
        {
            return;
        }

        //第一个可见的数据（底边低于可视区域顶边），从它所在行的行首开始
        int first = mDataCount - 1;
        // Finds the first item whose bottom edge lies below the scrolled-off distance; if none is
        // found, it falls back to the last item.
        for (int d = 0; d < mDataCount; d++)
        {
            if (-mLis_DataPos[d].y + mItemSize.y / 2 > mLastContentY)
            {
                first = d;
                break;
            }
        }
        int indexInGroup = mGroupItemCount > 0 ? first % mGroupItemCount : first;
        // Steps back to the first column of that row, so a whole row is bound at once.
        first -= indexInGroup % mColumn;
        // Keeps the window inside the data: with 30 items and 21 models, start never exceeds 9.
        int start = Mathf.Clamp(first, 0, Mathf.Max(0, mDataCount - modelCount));

        for (int d = start; d < start + modelCount; d++)
        {
            // Each data index maps to a fixed model slot, so scrolling by a row rebinds only the
            // models that leave the view.
            int modelIndex = d % modelCount;
            if (!force && mLis_ModelData[modelIndex] == d)
            {
                continue;
            }
            mLis_ModelData[modelIndex] = d;
            // Models that have been moved out from under the content are left where they are, but
            // they are still reported.
            if (mLis_Model[modelIndex] != null && mLis_Model[modelIndex].parent == transform)
            {
                SetPosition(mLis_Model[modelIndex], mLis_DataPos[d]);
            }
            if (ED_UpdateItem != null)
            {
                ED_UpdateItem(modelIndex, d);
            }
        }
    }

    private float GetViewportHeight()
    {
        // Uses the nearest ancestor with a positive height as the viewport; if there is none, one
        // row height is used.
        Transform parent = transform.parent;
        while (parent != null)
        {
            RectTransform rect = parent as RectTransform;
            if (rect != null && rect.rect.height > 0)
            {
                return rect.rect.height;
            }
            parent = parent.parent;
        }
        return mRowHeight;
    }

    private void SetContentHeight(float height)
    {
        mContent.sizeDelta = new Vector2(mContent.sizeDelta.x, height);
    }

    private static void SetPosition(Transform tran, Vector2 pos)
    {
        RectTransform rect = tran as RectTransform;
        if (rect != null)
        {
            rect.anchoredPosition = pos;
        }
        else
        {
            // Plain Transforms get their local position set instead of an anchored one.
            tran.localPosition = pos;
        }
    }
}
