// Stand-in for LoopScrollRect (open-source uGUI extension, base of the game's LoopVerticalScrollRect/LoopHorizontalScrollRect):
// a scroll list that shows only the items in view, creating them from a prefab (Resources path `prefabPoolName`),
// telling each its index by SendMessage("ScrollCellIndex", index), and recycling those that leave the view.
// There is no layout pass here, so the list places its items itself: one after another along the scroll axis from the
// content's start (top or left), anchored at the content's top-left corner. An item's size is what the subclass's
// GetSize says (LayoutUtility: give the item prefab a LayoutElement with its preferred size).
// The view is this object's rect; `content` is the moving child that holds the items.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public string prefabPoolName;
        // Number of items; negative means endless.
        public int totalCount;
        [HideInInspector]
        public float threshold = 100;
        public RectTransform content;

        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;
        protected int directionSign = 0;

        private readonly Stack<RectTransform> _pool = new Stack<RectTransform>();
        private GameObject _prefab;
        private bool _dragging;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);

        protected virtual bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            return false;
        }

        // The engine stand-in's layout groups carry no spacing or column count, so items sit edge to edge, one a row.
        protected float contentSpacing { get { return 0; } }

        protected int contentConstraintCount { get { return 1; } }

        private RectTransform viewRect { get { return (RectTransform)transform; } }

        // Unit vector of the scroll axis: (0,1) for vertical lists, (1,0) for horizontal ones.
        private Vector2 axis { get { return new Vector2(GetDimension(new Vector2(1, 0)), GetDimension(new Vector2(0, 1))); } }

        // How far the content has moved forward (toward later items) from its start position.
        private float forward
        {
            get { return GetDimension(content.anchoredPosition) * GetDimension(GetVector(1)); }
            set
            {
                Vector2 pos = content.anchoredPosition;
                content.anchoredPosition = pos - axis * GetDimension(pos) + GetVector(value);
            }
        }

        public void ClearCells()
        {
            itemTypeStart = 0;
            itemTypeEnd = 0;
            totalCount = 0;
            for (int i = content.childCount - 1; i >= 0; i--) ReturnObject((RectTransform)content.GetChild(i));
        }

        public void RefillCells(int offset = 0)
        {
            itemTypeStart = offset;
            itemTypeEnd = offset;
            if (totalCount >= 0 && itemTypeStart % contentConstraintCount != 0)
                Debug.LogWarning("Grid will become strange since we can't fill items in the first line");
            for (int i = content.childCount - 1; i >= 0; i--) ReturnObject((RectTransform)content.GetChild(i));
            float sizeToFill = GetDimension(Size(viewRect.rect)), sizeFilled = 0;
            while (sizeToFill > sizeFilled)
            {
                float size = NewItemAtEnd();
                if (size <= 0) break;
                sizeFilled += size;
            }
            forward = 0;
            PlaceItems();
        }

        // Tells the items in view their indices again (after the data behind them changed); drops those past totalCount.
        public void RefreshCurrent()
        {
            if (!isActiveAndEnabled) return;
            itemTypeEnd = itemTypeStart;
            for (int i = 0; i < content.childCount; i++)
            {
                if (totalCount < 0 || itemTypeEnd < totalCount)
                {
                    content.GetChild(i).SendMessage("ScrollCellIndex", itemTypeEnd);
                    itemTypeEnd++;
                }
                else
                {
                    ReturnObject((RectTransform)content.GetChild(i));
                    i--;
                }
            }
            PlaceItems();
        }

        protected float NewItemAtStart()
        {
            if (totalCount >= 0 && itemTypeStart - contentConstraintCount < 0) return 0;
            float size = 0;
            for (int i = 0; i < contentConstraintCount; i++)
            {
                itemTypeStart--;
                RectTransform newItem = InstantiateNextItem(itemTypeStart);
                newItem.SetAsFirstSibling();
                size = Mathf.Max(GetSize(newItem), size);
            }
            forward += size;   // the content grows at its start: move it so the items already shown stay in place
            PlaceItems();
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if ((totalCount >= 0 && itemTypeEnd >= totalCount - 1) || content.childCount == 0) return 0;
            float size = 0;
            for (int i = 0; i < contentConstraintCount; i++)
            {
                var oldItem = (RectTransform)content.GetChild(0);
                size = Mathf.Max(GetSize(oldItem), size);
                ReturnObject(oldItem);
                itemTypeStart++;
                if (content.childCount == 0) break;
            }
            forward -= size;
            PlaceItems();
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (totalCount >= 0 && itemTypeEnd >= totalCount) return 0;
            float size = 0;
            int count = contentConstraintCount - (content.childCount % contentConstraintCount);
            for (int i = 0; i < count; i++)
            {
                RectTransform newItem = InstantiateNextItem(itemTypeEnd);
                size = Mathf.Max(GetSize(newItem), size);
                itemTypeEnd++;
                if (totalCount >= 0 && itemTypeEnd >= totalCount) break;
            }
            PlaceItems();
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if ((totalCount >= 0 && itemTypeStart < contentConstraintCount) || content.childCount == 0) return 0;
            float size = 0;
            for (int i = 0; i < contentConstraintCount; i++)
            {
                var oldItem = (RectTransform)content.GetChild(content.childCount - 1);
                size = Mathf.Max(GetSize(oldItem), size);
                ReturnObject(oldItem);
                itemTypeEnd--;
                if (itemTypeEnd % contentConstraintCount == 0 || content.childCount == 0) break;
            }
            PlaceItems();
            return size;
        }

        private RectTransform InstantiateNextItem(int itemIdx)
        {
            RectTransform item;
            if (_pool.Count > 0)
            {
                item = _pool.Pop();
            }
            else
            {
                if (_prefab == null) _prefab = Resources.Load(prefabPoolName) as GameObject;
                if (_prefab == null) throw new System.ArgumentException("LoopScrollRect " + name + ": item prefab '" + prefabPoolName + "' not found");
                var go = Object.Instantiate(_prefab);
                item = go.transform as RectTransform ?? go.AddComponent<RectTransform>();
            }
            item.SetParent(content, false);
            item.gameObject.SetActive(true);
            item.SendMessage("ScrollCellIndex", itemIdx);
            return item;
        }

        private void ReturnObject(RectTransform item)
        {
            item.gameObject.SetActive(false);
            item.SetParent(transform, false);
            _pool.Push(item);
        }

        // Lays the items out along the axis from the content's start and returns the content's length.
        private float PlaceItems()
        {
            Vector2 along = axis * directionSign;
            float offset = 0;
            for (int i = 0; i < content.childCount; i++)
            {
                var item = (RectTransform)content.GetChild(i);
                item.anchorMin = new Vector2(0, 1);
                item.anchorMax = new Vector2(0, 1);
                item.pivot = new Vector2(0, 1);
                item.anchoredPosition = along * offset;
                offset += GetSize(item);
            }
            return content.childCount > 0 ? offset - contentSpacing : 0;
        }

        private void GetBounds(out Bounds viewBounds, out Bounds contentBounds)
        {
            Rect view = viewRect.rect;
            Vector2 viewCenter = new Vector2(view.x + view.width / 2, view.y + view.height / 2), viewSize = Size(view);
            viewBounds = new Bounds(viewCenter, viewSize);
            float length = PlaceItems();
            float start = GetDimension(directionSign < 0 ? new Vector2(view.xMax, view.yMax) : new Vector2(view.xMin, view.yMin)) - directionSign * forward;
            float end = start + directionSign * length;
            float lo = Mathf.Min(start, end), hi = Mathf.Max(start, end);
            Vector2 a = axis;
            Vector2 center = new Vector2(a.x * (lo + hi) / 2 + (1 - a.x) * viewCenter.x, a.y * (lo + hi) / 2 + (1 - a.y) * viewCenter.y);
            Vector2 size = new Vector2(a.x * (hi - lo) + (1 - a.x) * viewSize.x, a.y * (hi - lo) + (1 - a.y) * viewSize.y);
            contentBounds = new Bounds(center, size);
        }

        private static Vector2 Size(Rect r) { return new Vector2(r.width, r.height); }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            GetBounds(out Bounds viewBounds, out Bounds contentBounds);
            if (UpdateItems(viewBounds, contentBounds)) GetBounds(out viewBounds, out contentBounds);
            if (!_dragging) Clamp(contentBounds);
        }

        // Keeps the content from being pulled past its first or last item (Unity's elastic movement settles there).
        private void Clamp(Bounds contentBounds)
        {
            if (totalCount < 0) return;
            float viewLength = GetDimension(Size(viewRect.rect));
            float length = GetDimension(contentBounds.size);
            if (itemTypeEnd >= totalCount && forward > 0 && length - forward < viewLength)
                forward = Mathf.Max(0, length - viewLength);
            if (itemTypeStart <= 0 && forward < 0)
                forward = 0;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging) return;
            // Adds the raw screen-pixel delta, unlike Unity's ScrollRect, which converts the
            // pointer into the view's local space, so with a scaled canvas the content moves by a
            // different amount than in the real list.
            content.anchoredPosition += axis * GetDimension(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // Dragging stops the content dead here, unlike Unity's ScrollRect, whose default
            // inertia keeps it moving after the drag ends.
            _dragging = false;
        }
    }
}
