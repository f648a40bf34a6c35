/*
 * Holds one dialog entry read from an XML element: avatar position and anchor, a language key and
 * an optional talk action. When talk_action is present, initWithXml splits it into avatar id,
 * action name and emotion id. hasTalkAvAct tells callers whether those three parsed fields hold
 * data.
 */
using UnityEngine;
using System;
using System.Security;
using System.Globalization;

public class DataDialog
{
	public string talkAvAct;
	public int dlgAvId;
	public string talkActName;
	public int dlgAvEmotionId;

    public DataDialog()
    {
       
    }

    public int dialogID { get; set; }

    public float avatarPosX { get; set; }

    public float avatarPosY { get; set; }

    public int avatarAnchorX { get; set; }

    public int avatarAnchorY { get; set; }

    public string languageKey { get; set; }

    public void initWithXml(SecurityElement child)
    {
        dialogID = int.Parse(child.Attribute("dialogID"));
        avatarPosX = float.Parse(child.Attribute("avatar_pos_x"), CultureInfo.InvariantCulture);
        avatarPosY = float.Parse(child.Attribute("avatar_pos_y"), CultureInfo.InvariantCulture);
        avatarAnchorX = int.Parse(child.Attribute("avatar_anchor_x"));
        avatarAnchorY = int.Parse(child.Attribute("avatar_anchor_y"));
        languageKey = child.Attribute("language_key");
		
		talkAvAct = child.Attribute("talk_action");
		// The action string needs three underscore-separated parts; for example, "12_wave_3" gives
		// dlgAvId 12, talkActName "wave" and dlgAvEmotionId 3. Without an action, the three fields
		// keep their defaults.
		if (hasTalkAvAct) {
			string[] tArr = talkAvAct.Split('_');
			dlgAvId = int.Parse(tArr[0]);
			talkActName = tArr[1];
			dlgAvEmotionId = int.Parse (tArr[2]);
		}
    }

	public bool hasTalkAvAct
	{
		get
		{
			return !string.IsNullOrEmpty(talkAvAct);
		}
	}

    /// <summary>
    /// The parsed action fields are copied directly instead of being parsed again.
    /// </summary>
    public static DataDialog DeepClone(DataDialog srcData)
    {
        return new DataDialog
        {
            dialogID = srcData.dialogID,
            avatarPosX = srcData.avatarPosX,
            avatarPosY = srcData.avatarPosY,
            avatarAnchorX = srcData.avatarAnchorX,
            avatarAnchorY = srcData.avatarAnchorY,
            languageKey = srcData.languageKey,
            talkAvAct = srcData.talkAvAct,
            dlgAvId = srcData.dlgAvId,
            talkActName = srcData.talkActName,
            dlgAvEmotionId = srcData.dlgAvEmotionId,
        };
    }
}
