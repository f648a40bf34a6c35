/*
 * Static uGUI helpers that keep no state. They load sprites from prefabs under Resources/Sprite
 * into an existing Image or a new child Image. They also move a RectTransform to follow a pointer
 * across UI, fold pixel offsets into anchors, and measure the combined extent of a rect's
 * children.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//对uGUI动态属性进行操作
public static  class uGUIDynamicHelper  {     
    //动态加载贴图
    public static bool LoadImageSprite(Image image, string path)
    {
        // The sprite comes from the SpriteRenderer on the loaded prefab. The null check covers
        // only the sprite; the prefab and its SpriteRenderer are expected to exist.
        Sprite sp =  Resources.Load<GameObject>("Sprite/"+path).GetComponent<SpriteRenderer>().sprite;
        if(sp == null) {
            return false;            
        }
        image.sprite = sp;
        return true;
    }    

    public static GameObject LoadImageSprite(Transform parent, string path)
    {        
        Sprite sp = Resources.Load<GameObject>("Sprite/" + path).GetComponent<SpriteRenderer>().sprite;
        return uGUIDynamicHelper.LoadImageSprite(parent, sp);
    }

    public static GameObject LoadImageSprite(Transform parent, Sprite sp,int index = -1)
    {        
        // Parenting with worldPositionStays false keeps local layout values. Index -1 places the
        // child last, and any other value sets that sibling index. The Image is then sized to the
        // sprite's native pixels.
        GameObject child = new GameObject("_cImage");
        child.transform.SetParent(parent, false);
        #region 设置index
        if (index == -1)
        {
            child.transform.SetAsLastSibling();
        }
        else
        {
            child.transform.SetSiblingIndex(index);
        }
        #endregion 设置index

        Image childImg = child.AddComponent<Image>();
        childImg.sprite = sp;
        childImg.SetNativeSize();
        return child;
    }

    public static void ObtainRayCastAllocationData(Vector2 locPointOffset, RectTransform attached, Sprite sp)
    {
        Vector2 pivotOffsetPoint = new Vector2(attached.pivot.x * attached.rect.width + locPointOffset.x, attached.pivot.y * attached.rect.height * locPointOffset.y);
        Rect savedRect = sp.textureRect;
    }

    public static void DoDGTweenSettings(Tween tweenSet)
    {

    }

    public static void FollowUIDragAllocation(PointerEventData data, RectTransform targetRct)
    {        
        // Places targetRct where the pointer's screen position meets the plane of the UI rect
        // under the pointer, and copies that rect's rotation. Nothing moves when the pointer is
        // over no RectTransform or the ray misses the plane.
        if(data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
        {
            var rct = (RectTransform)data.pointerEnter.transform;            
            Vector3 uiRayWorldPosition;
            if(RectTransformUtility.ScreenPointToWorldPointInRectangle(rct,data.position,data.pressEventCamera,out uiRayWorldPosition))
            {
                targetRct.transform.position = uiRayWorldPosition;
                targetRct.transform.rotation = rct.transform.rotation;
            }
        }
    }

    public static void SetRectOffsetsToAnchors(RectTransform rt)
    {
        RectTransform rect = rt.transform.parent as RectTransform;
        if (rect != null)
        {
            // Folds pixel offsets into anchors as fractions of the parent's size. For example,
            // anchorMin.x 0 with offsetMin.x 50 in a 200-wide parent becomes 0.25. Zeroing the
            // offsets afterwards leaves the rect where it was. Nothing happens without a
            // RectTransform parent.
            var anchorMin = new Vector2((rt.anchorMin.x + rt.offsetMin.x / rect.rect.width), (rt.anchorMin.y + rt.offsetMin.y / rect.rect.height));
            var anchorMax = new Vector2((rt.anchorMax.x + rt.offsetMax.x / rect.rect.width), (rt.anchorMax.y + rt.offsetMax.y / rect.rect.height));

            rt.anchorMin = anchorMin;
            rt.anchorMax = anchorMax;
            rt.offsetMax = rt.offsetMin = new Vector2(0, 0);
        }
    }

    public static void GenerateMeshGraphic(Vector3[] vers, Color color, Mesh mesh)
    {
         mesh = new Mesh();
    }

    public static Vector2 EncapsulateRectBound(RectTransform targetRect)
    {
        int targetChildLen = targetRect.childCount;
        // end tracks the smallest child corner and start the largest, each seeded at the opposite
        // float extreme so the first child replaces both.
        Vector2 end = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 start = new Vector2(float.MinValue, float.MinValue);

        for (int i = 0; i < targetChildLen; i++)
        {
            RectTransform childRef = targetRect.GetChild(i).GetComponent<RectTransform>();
            var childRect = childRef.rect;
            // Corners are the child's pivot in targetRect's local space plus the child's rect
            // extents, so child scale and rotation are not applied.
            Vector3 pos = targetRect.InverseTransformPoint(childRef.position);

            Vector3 min = new Vector3(pos.x + childRect.xMin, pos.y + childRect.yMin, pos.z);
            Vector3 max = new Vector3(pos.x + childRect.xMax, pos.y + childRect.yMax, pos.z);

            start = Vector3.Max(max, start);
            end = Vector3.Min(min, end);
        }

        // Size of the box spanning all corners; for example, children covering x from -50 to 150
        // give a width of 200. With no children the result comes from the float extremes, not
        // zero.
        var convexBound = new Bounds(end, Vector3.zero);
        convexBound.Encapsulate(start);

        return new Vector2(convexBound.size.x, convexBound.size.y);
    }
}
