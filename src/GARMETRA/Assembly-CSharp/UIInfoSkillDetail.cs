/*
 * Skill popup: for SkilLDetail arguments it shows the title and description after ReplaceSymbol;
 * for any other type it hides itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIInfoSkillDetail : UInfoPopDetail
{
	public Text name;

	public Text desc;

	public override void ShowContent(MessageInfoArgBase args)
	{
		bool flag = false;
		if (args.popType == InfoPopType.SkilLDetail)
		{
			flag = true;
			base.ShowContent(args);
			desc.text = args.GetDesc().ReplaceSymbol();
			name.text = args.GetTittle().ReplaceSymbol();
		}
		uGUIPlayTool.ToggleVisible(base.gameObject, flag);
	}
}
