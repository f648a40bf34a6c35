/*
 * Specializes the looping scroll rect for vertical scrolling by measuring items along the y axis
 * and deciding, on each update, whether to add or remove items at either edge. UpdateItems
 * compares the bottom and top edges of the view with those of the content and calls the base add
 * and delete helpers. A shared threshold gives the deletes some slack, so an item that was just
 * added is not dropped again right away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : LoopScrollRect 
    {
	    public LoopVerticalScrollRect()
	    {}

        protected override float GetSize(RectTransform item)
        {
            // An item's extent is its preferred height plus the spacing, so 80 + 10 takes 90 units
            // of scroll.
            return LayoutUtility.GetPreferredHeight(item) + contentSpacing;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake has run. A GridLayoutGroup on the content is accepted only with
            // a fixed column count; any other constraint just logs an error.
            directionSign = -1;
            var layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // The 1-unit margin adds a bottom item once the content's lower edge comes within one
            // unit of the view's lower edge.
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
			    // add at end
			    float size = NewItemAtEnd();
			    if (size > 0)
			    {
                    // The threshold grows to 110% of the largest item added. With size 100 it
                    // becomes 110, so the later delete test needs more than one item of slack
                    // below the view before it removes anything.
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
			    }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // delete at end
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            // The top edge mirrors the bottom edge. Both edges are checked in the same call, so
            // one update can change both ends.
            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                // add at start
                var size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // delete at start
                var size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }

            return changed;
        }
    }
}
