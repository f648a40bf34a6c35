/*
 * Places an info popup at the point its argument supplies. AdaptionUI then moves it back from the
 * left and top of ParentRectTrans, and the top limit is lower on screens narrower than 16:9.
 */
using UnityEngine;

public class UInfoPopDetail : MonoBehaviour
{
    public RectTransform ParentRectTrans;
    /// <summary>
    ///Param1:传入信息
    /// </summary>
    public virtual void ShowContent(MessageInfoArgBase args)
    {
        transform.position = args.GetPos();
    }

	public virtual void ShowContent (MessageInfoPreviewModule args)
	{
		transform.position = args.GetPos();
	}
    /// <summary>
    /// A popup whose x is below its own width moves to that width plus 50; one whose top passes the
    /// usable height moves to 50 below it.
    /// </summary>
    public void AdaptionUI()
    {
        RectTransform self = transform as RectTransform;
        if (ParentRectTrans && self)
        {
            //(0,0)
            Vector2 posOffset = self.anchoredPosition;
            //将要超过边界
            bool isCutRight = posOffset.x < self.sizeDelta.x;
            bool isCutTop = posOffset.y + self.sizeDelta.y > ParentRectTrans.rect.height * BlackBarPer();
            self.anchoredPosition = new Vector2(isCutRight ? self.sizeDelta.x + 50 : posOffset.x, isCutTop ? ParentRectTrans.rect.height * BlackBarPer() - self.sizeDelta.y - 50 : posOffset.y);
        }
    }
    private float BlackBarPer()
    {
        // Aspect is truncated to two decimals: 1920 by 1080 gives 1.77 and full height, while 1024
        // by 768 gives 1.33 and 0.875.
        float aspect = (float)Screen.width / Screen.height;
        int intTmp = (int)(aspect * 100);
        aspect = intTmp * 1f / 100;
        float flag16To9 = 1.77f;
        if (aspect < flag16To9)
        {
            return 0.875f;
        }
        return 1f;
    }
}
