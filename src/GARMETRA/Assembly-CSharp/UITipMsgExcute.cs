/*
 * General tip and confirm dialog driven by the MessageNoteArgBase in para. Awake wires the close,
 * left and middle buttons to pop one UI node and sets the default labels. Each render resets the
 * labels and alignment, then wndType picks one of four layouts: a single-button notice, a resource
 * prompt with a link button, a priced confirm, or a plain yes/no confirm. CloseOnRender puts the
 * left button back to just closing, because two of the layouts can replace its action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITipMsgExcute : UIScriptBase
{
	public SingleUIResponse closeBtn1;

	public SingleUIResponse rightBtn;

	public SingleUIResponse middle;

	public SingleUIResponse leftBtn;

	public SingleUIResponse closeBtn;

	public Image priceIcon;

	public Text priceTxt;

	public Text mainTxt;

	public Text cmfTxt1;

	public Text cclTxt;

	public Text cmfTxt2;

	public Text cmfTxt3;

	public SingleUIResponse middleBtn;

	protected override void Awake()
	{
		// On the login screen, closeBtn1 is turned off.
		if (GameManager.CurrState == GameStateType.Game_Login)
		{
			closeBtn1.enabled = false;
		}
		else
		{
			closeBtn1.enabled = true;
		}
		closeBtn1.AddEvent(delegate
		{
			LuaCavManager.PopCavNode(1);
		});
		closeBtn.AddEvent(delegate
		{
			LuaCavManager.PopCavNode(1);
		});
		leftBtn.AddEvent(delegate
		{
			LuaCavManager.PopCavNode(1);
		});
		middle.AddEvent(delegate
		{
			LuaCavManager.PopCavNode(1);
		});
		cmfTxt1.text = GetLangConstant(LanguageConstantType.btn_confirm);
		cmfTxt2.text = GetLangConstant(LanguageConstantType.btn_confirm);
		cclTxt.text = GetLangConstant(LanguageConstantType.btn_cancel);
		base.Awake();
	}

	protected override void ImplentOnRender()
	{
		base.ImplentOnRender();
		// para is expected to be the subclass that matches wndType, because each case casts it
		// with as.
		MessageNoteArgBase messageNoteArgBase = para as MessageNoteArgBase;
		// The labels are reset on every render, because the NormalConfirm case overwrites them
		// with its own words.
		cmfTxt1.text = GetLangConstant(LanguageConstantType.btn_confirm);
		cclTxt.text = GetLangConstant(LanguageConstantType.btn_cancel);
		mainTxt.alignment = TextAnchor.MiddleCenter;
		switch (messageNoteArgBase.wndType)
		{
		case MessageWndType.TipNormal:
		{
			MessageTipNorArg messageTipNorArg = messageNoteArgBase as MessageTipNorArg;
			// A tip whose langId starts with this fixed text is left-aligned; every other tip
			// stays centred.
			if (messageTipNorArg.langId.IndexOf("敬爱的玩家，您正在使用游客模式进行游戏") == 0)
			{
				mainTxt.alignment = TextAnchor.MiddleLeft;
			}
			mainTxt.text = GetLangConstant(messageTipNorArg.langId);
			uGUIPlayTool.ToggleVisible(leftBtn, false);
			uGUIPlayTool.ToggleVisible(middle, true);
			uGUIPlayTool.ToggleVisible(rightBtn, false);
			uGUIPlayTool.ToggleVisible(priceTxt, false);
			uGUIPlayTool.ToggleVisible(priceIcon, false);
			// The text's vertical offset is -55 in every layout except the priced one, which uses
			// 20 while the price text and icon are shown.
			mainTxt.rectTransform.anchoredPosition = new Vector2(0f, -55f);
			break;
		}
		case MessageWndType.ResTipLink:
		{
			MeesageResLinkArg meesageResLinkArg = messageNoteArgBase as MeesageResLinkArg;
			mainTxt.text = GetLangConstant(meesageResLinkArg.langId);
			uGUIPlayTool.ToggleVisible(leftBtn, true);
			uGUIPlayTool.ToggleVisible(middle, false);
			uGUIPlayTool.ToggleVisible(rightBtn, true);
			uGUIPlayTool.ToggleVisible(priceTxt, false);
			uGUIPlayTool.ToggleVisible(priceIcon, false);
			// The right button runs the caller's onErrorLink. The left button keeps its close
			// action unless the resource is Diamond.
			rightBtn.ResetEvent(meesageResLinkArg.onErrorLink);
			mainTxt.rectTransform.anchoredPosition = new Vector2(0f, -55f);
			if (meesageResLinkArg.resType == ResType.Diamond)
			{
				// For Diamond, the left button pops the dialog with a callback. That callback
				// calls OnFirstRecharge when the player has the NotEnoughDiamondShowFR flag and
				// has not made a first recharge.
				leftBtn.ResetEvent(delegate
				{
					LuaCavManager.PopCavNode(delegate
					{
						if (GameManager._Player.flagInfo.CheckFlag(PlayerFlagInfo.PlayerFlagType.NotEnoughDiamondShowFR) && !GameManager._Player.flagInfo.isFirstRecharge)
						{
							GameHomeland.Ghl.OnFirstRecharge();
						}
					});
				});
			}
			break;
		}
		case MessageWndType.CostConfirm:
		{
			MessageCostConfirm messageCostConfirm = messageNoteArgBase as MessageCostConfirm;
			uGUIPlayTool.ToggleVisible(priceTxt, true);
			uGUIPlayTool.ToggleVisible(priceIcon, true);
			uGUIPlayTool.LoadResPrefab(messageCostConfirm.priceId, priceIcon);
			// The price label is "x" followed by the amount, so 50 gives "x50"; the same amount
			// fills {0} in the localized text.
			priceTxt.text = "x" + messageCostConfirm.priceNum;
			mainTxt.text = string.Format(GetLangConstant(messageCostConfirm.langId), messageCostConfirm.priceNum);
			uGUIPlayTool.ToggleVisible(leftBtn, true);
			uGUIPlayTool.ToggleVisible(middle, false);
			uGUIPlayTool.ToggleVisible(rightBtn, true);
			mainTxt.rectTransform.anchoredPosition = new Vector2(0f, 20f);
			// The right button's action is replaced by the caller's luaCallBack.
			rightBtn.ResetEvent(messageCostConfirm.luaCallBack);
			break;
		}
		case MessageWndType.NormalConfirm:
		{
			MessageNormalConfirm messageNormalConfirm = messageNoteArgBase as MessageNormalConfirm;
			uGUIPlayTool.ToggleVisible(leftBtn, true);
			uGUIPlayTool.ToggleVisible(middle, false);
			uGUIPlayTool.ToggleVisible(rightBtn, true);
			uGUIPlayTool.ToggleVisible(priceIcon, false);
			uGUIPlayTool.ToggleVisible(priceTxt, false);
			// Without a cancelCallback, the left button keeps its existing close action from Awake
			// or CloseOnRender.
			rightBtn.ResetEvent(messageNormalConfirm.yesCallback);
			if (messageNormalConfirm.cancelCallback != null)
			{
				leftBtn.ResetEvent(messageNormalConfirm.cancelCallback);
			}
			// NormalConfirm uses ready-made text rather than a langId lookup, and it uses its own
			// button words.
			mainTxt.text = messageNormalConfirm.langWord;
			mainTxt.rectTransform.anchoredPosition = new Vector2(0f, -55f);
			cmfTxt1.text = messageNormalConfirm.confirmWord;
			cclTxt.text = messageNormalConfirm.cancelWord;
			break;
		}
		}
	}

	protected override void CloseOnRender()
	{
		// Restores the plain close action, because ResTipLink with Diamond and NormalConfirm with
		// a cancelCallback replace the left button's handler.
		leftBtn.ResetEvent(delegate
		{
			LuaCavManager.PopCavNode(1);
		});
		base.CloseOnRender();
	}
}
