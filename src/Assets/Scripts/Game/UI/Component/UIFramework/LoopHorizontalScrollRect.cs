/*
 * Specialises LoopScrollRect for horizontal scrolling: items are measured by preferred width plus
 * spacing, only the x component of vectors is used, and each update adds or removes one item at
 * each end of the content so that it keeps covering the viewport.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/LoopHorizontalScrollRect", 51)]
	public class LoopHorizontalScrollRect : LoopScrollRect
	{
        protected override float GetSize(RectTransform item)
        {
            return LayoutUtility.GetPreferredWidth(item) + contentSpacing;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();

            directionSign = 1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only a FixedRowCount grid fits this horizontal layout; any other constraint logs an
            // error, but setup still continues.
            if(layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // The viewport reaches past the content's right edge, so an item is appended there.
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                	// The threshold grows to 1.1 times the widest item added so far. For a
                	// 100-wide item it becomes 110, so an end item is removed only when the
                	// content overhangs by more than 110. Removing that item still leaves more
                	// than 10 of overhang, so it is not added back on the next update.
                	if(threshold < size)
	                {
	                	threshold = size * 1.1f;
	                }
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }


            // The start edge is handled on its own, after the end edge, so one call can change
            // both ends.
            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                	if(threshold < size)
	                {
	                	threshold = size * 1.1f;
	                }
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }

            return changed;
        }
    }
}
