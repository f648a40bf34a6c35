/*
 * Holds one guide step row loaded from an XML element, mostly integer flags and a finger position,
 * plus a display text resolved at load time. initWithXml parses every attribute and then turns the
 * guideDesc key into realGuideDesc through ConfigDataModel, so that lookup has to be ready before
 * guide rows load. DeepClone copies the resolved text as well, so clones need no second lookup.
 */
using System.Security;
using System;
using System.Globalization;

public class DataGuide
{
	public int guideId { get; set; }
	public int guideType { get; set; }
	public string guideDesc { get; set; }
	public int unlockBtnType { get; set; }
	public int pauseType { get; set; }
	public int highlightObs { get; set; }
	public int highlightNitroSlide { get; set; }
	public int highlightQte { get; set; }
	public int curveAct { get; set; }
	public int showFinger { get; set; }
	public int fingerType { get; set; }
	public int fingerPosType { get; set; }
	public float fingerPosX { get; set; }
	public float fingerPosY { get; set; }
	/// <summary>
	/// Not read from XML; initWithXml derives it from guideDesc.
	/// </summary>
	public string realGuideDesc { get;set;}




    public void initWithXml(SecurityElement child) 
    {
		guideId = int.Parse(child.Attribute("guide_id"));
		guideType = int.Parse(child.Attribute("guide_type"));
		guideDesc = child.Attribute("guide_desc");
		unlockBtnType = int.Parse(child.Attribute("unlock_btn_type"));
		pauseType = int.Parse(child.Attribute("pause_type"));
		highlightObs = int.Parse(child.Attribute("highlight_obs"));
		highlightNitroSlide = int.Parse(child.Attribute("highlight_nitro_slide"));
		highlightQte = int.Parse(child.Attribute("highlight_qte"));
		curveAct = int.Parse(child.Attribute("curve_act"));
		showFinger = int.Parse(child.Attribute("show_finger"));
		fingerType = int.Parse(child.Attribute("finger_type"));
		fingerPosType = int.Parse(child.Attribute("finger_pos_type"));
		// InvariantCulture makes the decimal point parse the same way on any device locale, so 0.5
		// is read as one half everywhere.
		fingerPosX = float.Parse(child.Attribute("finger_pos_x"), CultureInfo.InvariantCulture);
		fingerPosY = float.Parse(child.Attribute("finger_pos_y"), CultureInfo.InvariantCulture);
        // An empty or missing key yields an empty display text and skips the word lookup.
        if (string.IsNullOrEmpty(this.guideDesc))
        {
            this.realGuideDesc = string.Empty;
        }
        else
        {
            String str = ConfigDataModel.getInstance().GetBpWordById(this.guideDesc);
            // Square brackets in the looked-up text become angle brackets, so [b]Go[/b] turns into
            // <b>Go</b>.
            str = str.Replace('[', '<');
            str = str.Replace(']', '>');
            this.realGuideDesc = str;
        }
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataGuide DeepClone(DataGuide srcData)
    {
        DataGuide copyedData = new DataGuide()
        {
        	guideId = srcData.guideId,
			guideType = srcData.guideType,
			guideDesc = srcData.guideDesc,
			unlockBtnType = srcData.unlockBtnType,
			pauseType = srcData.pauseType,
			highlightObs = srcData.highlightObs,
			highlightNitroSlide = srcData.highlightNitroSlide,
			highlightQte = srcData.highlightQte,
			curveAct = srcData.curveAct,
			showFinger = srcData.showFinger,
			fingerType = srcData.fingerType,
			fingerPosType = srcData.fingerPosType,
			fingerPosX = srcData.fingerPosX,
			fingerPosY = srcData.fingerPosY,
			realGuideDesc = srcData.realGuideDesc,
        };
        
        return copyedData;
    }
}
