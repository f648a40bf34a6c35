/*
 * Large info popup for item, rabbit, avatar, gift, core and reward previews. ShowContent copies
 * the title, name, level, icon, up to AttItems.Length attributes, a heart row, joined description
 * lines and reward icons from the preview. SetBg then chooses the background and the visible parts
 * for the pop type, before the base class and AdaptionUI run. Hearts are pooled: copies of
 * heartPre are made on first need and are hidden, not destroyed, when fewer are needed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIInfoLongDetail : UInfoPopDetail
{
	public GameObject BgShort;

	public GameObject BgHeight;

	public GameObject BgGift;

	public GameObject BgMoreShort;

	public Text TitleText;

	public OutlineBP TitleShadow;

	public Text NameText;

	public uGUICommonIcon Icon;

	public GameObject[] AttBarArr;

	public UIAttributeItem[] AttItems;

	public Text[] ContentTexts;

	public Text OneContentText;

	public Text LvText;

	public GameObject AttGrid;

	public GameObject RewardGrid;

	public GameObject RewardItem;

	public GameObject heartPre;

	/// <summary>
	/// Copies of heartPre kept across showings; SyncStarList only ever adds to this list.
	/// </summary>
	private List<GameObject> heartList = new List<GameObject>();

	/// <summary>
	/// List handed to ItemsCreater together with the RewardItem template when reward icons are
	/// built.
	/// </summary>
	private List<uGUICommonIcon> rewardItems = new List<uGUICommonIcon>();

	public override void ShowContent(MessageInfoPreviewModule args)
	{
		TitleText.text = args.GetTitle();
		NameText.text = args.GetName();
		LvText.text = args.GetLv();
		RewardLocalBase localBase = args.GetLocalBase();
		if (localBase != null)
		{
			Icon.ShowIcon(localBase);
		}
		// The dictionary is copied to an array so entries can be taken by position, in the
		// dictionary's enumeration order.
		KeyValuePair<string, string>[] array = args.GetAttributeDict().ToArray();
		// The first attribute bar shows when there is at least one attribute, the second when
		// there are three or more.
		ExtensionFunction.Visible(AttBarArr[0], array.Length > 0);
		ExtensionFunction.Visible(AttBarArr[1], array.Length > 2);
		for (int i = 0; i < AttItems.Length; i++)
		{
			if (array.Length > i)
			{
				ExtensionFunction.Visible(AttItems[i], true);
				AttItems[i].SetContent(array[i].Key, array[i].Value);
			}
			else
			{
				ExtensionFunction.Visible(AttItems[i], false);
			}
		}
		// Prefabs without a heart template skip the heart row entirely.
		if ((bool)heartPre)
		{
			if (args.hasHeart)
			{
				ExtensionFunction.Visible(heartPre.transform.parent, true);
				AttItems[0].text2.text = string.Empty;
				// The first attribute's value is parsed as an integer and divided by 20 to get the
				// heart count, so "90" gives 4. Its text label is cleared so that only the hearts
				// show. This needs at least one attribute, and int.Parse throws if the value is
				// not an integer.
				SyncStarList(int.Parse(array[0].Value) / 20);
			}
			else
			{
				ExtensionFunction.Visible(heartPre.transform.parent, false);
			}
		}
		string text = string.Empty;
		List<string> contentList = args.GetContentList();
		// Description lines are joined with '^', so ["a","b"] becomes "a^b", before ReplaceNewLine
		// is applied.
		for (int j = 0; j < contentList.Count; j++)
		{
			if (j != 0)
			{
				text += "^";
			}
			text += contentList[j];
		}
		OneContentText.text = args.GetOneContnent();
		List<RewardLocalBase> rewardLocalBaseList = args.GetRewardLocalBaseList();
		// Runs only when the preview has rewards; each call gets the whole reward list and the
		// RewardItem template.
		for (int k = 0; k < rewardLocalBaseList.Count; k++)
		{
			SingletonBase<ItemsCreater>.getInstance().Create("PopInfoPreviewRwd", rewardItems, rewardLocalBaseList, RewardItem);
		}
		// More than one line goes to the second content text; one line or none goes to the first.
		if (contentList.Count > 1)
		{
			ExtensionFunction.Visible(ContentTexts[0], false);
			ExtensionFunction.Visible(ContentTexts[1], true);
			ContentTexts[1].text = text.ReplaceNewLine();
		}
		else
		{
			ExtensionFunction.Visible(ContentTexts[1], false);
			ExtensionFunction.Visible(ContentTexts[0], true);
			ContentTexts[0].text = text.ReplaceNewLine();
		}
		// The visibility for the pop type is set before base.ShowContent and AdaptionUI run, and
		// the popup itself is shown last.
		SetBg(args.PopType);
		base.ShowContent(args);
		AdaptionUI();
		ExtensionFunction.Visible(this, true);
	}

	/// <summary>
	/// Resets every optional part to the default layout before applying the changes for the type.
	/// In the default layout the name, attributes, icon and frame are shown; the backgrounds,
	/// level, rewards and single content text are hidden; and the title outline is blue. Types with
	/// empty cases keep this default with no background.
	/// </summary>
	private void SetBg(InfoPopType type)
	{
		ExtensionFunction.Visible(BgShort, false);
		ExtensionFunction.Visible(BgHeight, false);
		ExtensionFunction.Visible(BgGift, false);
		ExtensionFunction.Visible(BgMoreShort, false);
		ExtensionFunction.Visible(LvText, false);
		ExtensionFunction.Visible(RewardGrid, false);
		ExtensionFunction.Visible(OneContentText, false);
		ExtensionFunction.Visible(NameText, true);
		ExtensionFunction.Visible(AttGrid, true);
		ExtensionFunction.Visible(NameText, true);
		ExtensionFunction.Visible(Icon, true);
		ExtensionFunction.Visible(Icon._frame, true);
		if ((bool)TitleShadow)
		{
			// The default outline colour is set on each call, so a colour from an earlier type
			// does not carry over.
			TitleShadow.effectColor = new Color(0.015686275f, 0.27058825f, 0.4627451f);
		}
		switch (type)
		{
		// A gift swaps the name, attributes and icon for the reward grid.
		case InfoPopType.Gift:
			if ((bool)TitleShadow)
			{
				TitleShadow.effectColor = new Color(0.99607843f, 0.6313726f, 0f);
			}
			ExtensionFunction.Visible(NameText, false);
			ExtensionFunction.Visible(AttGrid, false);
			ExtensionFunction.Visible(Icon, false);
			ExtensionFunction.Visible(RewardGrid, true);
			ExtensionFunction.Visible(BgGift, true);
			break;
		case InfoPopType.CoreDetail:
			if ((bool)TitleShadow)
			{
				TitleShadow.effectColor = new Color(0.81960785f, 0.44705883f, 0.9098039f);
			}
			ExtensionFunction.Visible(BgShort, true);
			ExtensionFunction.Visible(LvText, true);
			break;
		case InfoPopType.Rabbit:
			if ((bool)TitleShadow)
			{
				TitleShadow.effectColor = new Color(0.92156863f, 0.4392157f, 0.46666667f);
			}
			ExtensionFunction.Visible(BgHeight, true);
			break;
		case InfoPopType.Avatar:
			if ((bool)TitleShadow)
			{
				TitleShadow.effectColor = new Color(0.2901961f, 0.5137255f, 0.9882353f);
			}
			ExtensionFunction.Visible(BgShort, true);
			break;
		case InfoPopType.RaceItemDesc:
			break;
		case InfoPopType.EquipDetail:
			break;
		case InfoPopType.CheckIn:
			ExtensionFunction.Visible(BgMoreShort, true);
			break;
		// A reward detail shows the single content text in place of the attribute grid.
		case InfoPopType.RewardDetail:
			ExtensionFunction.Visible(BgMoreShort, true);
			ExtensionFunction.Visible(AttGrid, false);
			ExtensionFunction.Visible(OneContentText, true);
			break;
		// A skill detail hides the icon frame but keeps the icon.
		case InfoPopType.SkilLDetail:
			ExtensionFunction.Visible(BgMoreShort, true);
			ExtensionFunction.Visible(Icon._frame, false);
			break;
		case InfoPopType.MatDesc:
			break;
		}
	}

	/// <summary>
	/// Shows nowLv hearts, making copies when the pool is short, and hides the rest. For example,
	/// with 5 pooled and nowLv 3, three are shown and two hidden; nowLv 0 hides all of them.
	/// </summary>
	private void SyncStarList(int nowLv)
	{
		for (int i = 0; i < nowLv; i++)
		{
			if (i >= heartList.Count)
			{
				// Copies sit beside the template with its scale, zero rotation and zero position,
				// and are shown at once.
				GameObject gameObject = Object.Instantiate(heartPre) as GameObject;
				gameObject.transform.SetParent(heartPre.transform.parent);
				gameObject.transform.localScale = heartPre.transform.localScale;
				gameObject.transform.localEulerAngles = Vector3.zero;
				gameObject.transform.localPosition = Vector3.zero;
				ExtensionFunction.Visible(gameObject, true);
				heartList.Add(gameObject);
			}
			else
			{
				ExtensionFunction.Visible(heartList[i], true);
			}
		}
		for (int j = nowLv; j < heartList.Count; j++)
		{
			ExtensionFunction.Visible(heartList[j], false);
		}
	}
}
