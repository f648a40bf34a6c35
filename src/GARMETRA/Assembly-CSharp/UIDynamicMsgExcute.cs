/*
 * Front for the dynamic message layer. It holds five modules (server error box, loading layers,
 * info popups, tips and rabbit dialog) and routes show and close calls to them. ShowPopInfoModule
 * with a reward picks a preview type from the reward kind. It then re-enters through
 * GameManager.DynamicWin, whose preview overload passes the preview to the info popup module.
 */
using UnityEngine;

public class UIDynamicMsgExcute : UGUIBase
{
	public UIDynamicMsg_server serverModule;

	public UIDynamicMsg_Loading loadingModule;

	public UIDynamicMsg_InfoPop infoPopModule;

	public UIDynamicMsg_Tips tipsModule;

	public UIDynamicMsg_RabbitDialogShow rabbitDialog;

	public void ShowServerModule(MessageServerError serverError)
	{
		// GameManager.CurrEvent is turned on before this object is handed to the module, whose
		// close hook calls back into OnServerModuleClose.
		serverModule.Visible = true;
		GameManager.CurrEvent.enabled = true;
		serverModule.Implent(serverError, this);
	}

	public void OnServerModuleClose()
	{
		// Called from the hook that UIDynamicMsg_server appends to the error's button callback.
		serverModule.Visible = false;
	}

	public void CloseLoadingModule()
	{
		loadingModule.CloseLoadingModule();
	}

	public void DisplayFirstLayer(bool vis)
	{
		loadingModule.DisplayFirstLayer(vis);
	}

	public void DisplaySecondLayer(bool vis)
	{
		loadingModule.DisplaySecondLayer(vis);
	}

	public void CloseInfoPopModule()
	{
		infoPopModule.Close();
	}

	public void ShowPopInfoModule(MessageInfoArgBase args)
	{
		infoPopModule.Implent(args);
	}

	public void ShowPopInfoModule(MessageInfoPreviewModule args)
	{
		infoPopModule.Implent(args);
	}

	public void ShowPopInfoTextModule(MessageInfoPreviewModule args)
	{
		infoPopModule.TextShow(args);
	}

	/// <summary>
	/// Reward kinds not listed in the switch show no popup.
	/// </summary>
	public void ShowPopInfoModule(RewardLocalBase local, Transform target)
	{
		switch (local.type)
		{
		case BpRewardType.None:
		case BpRewardType.Gold:
		case BpRewardType.Diamond:
		case BpRewardType.Exp:
		case BpRewardType.ActionPoint:
		case BpRewardType.Item:
		case BpRewardType.Equip:
		case BpRewardType.Rabbit:
		case BpRewardType.Carrot:
		case BpRewardType.StartItem:
		case BpRewardType.EquipSplit:
		case BpRewardType.NitroCore:
		case BpRewardType.EquipStone:
		case BpRewardType.Energy:
		case BpRewardType.ExchangeTicket:
		case BpRewardType.VipShip:
		case BpRewardType.VirtualReward:
		case BpRewardType.EndlessKey:
		case BpRewardType.dalsarexBadge:
			// Every plain reward kind, None included, gets the generic item preview.
			GameManager.DynamicWin.ShowPopInfoModule(new NomalItemInfoPreview(local, target));
			break;
		case BpRewardType.Avatar:
			GameManager.DynamicWin.ShowPopInfoModule(new RabbitAvatarInfoPreview(local, target));
			break;
		case BpRewardType.Gift:
		{
			// A gift is shown as the list of its contents. A rewardId with no gift config shows
			// nothing.
			DataGift giftInfo = SingletonBase<ConfigDataModel>.getInstance().GetGiftInfo(local.rewardId);
			if (giftInfo != null)
			{
				GameManager.DynamicWin.ShowPopInfoModule(new GfitInfoPreview(giftInfo.GetRewardLocalBases(), target));
			}
			break;
		}
		}
	}

	public void ShowTips(string content, float duration = 2f)
	{
		// 220 is passed to the tips module as imgDifference; duration defaults to 2.
		float imgDifference = 220f;
		tipsModule.Visible = true;
		// Both the module and its fade child are made active before Init runs.
		tipsModule._FadeTips.gameObject.SetActive(true);
		tipsModule.Init(content, imgDifference, duration);
	}

	public void ShowRabbitDialog()
	{
		ExtensionFunction.Visible(rabbitDialog, true);
		ExtensionFunction.Visible(rabbitDialog.ChildGroup, true);
		// The dialog is made visible for every language, but its content is only initialized for
		// chs; the module's Update also stops outside chs.
		if (GameManager.languageShortName == "chs")
		{
			rabbitDialog.Init();
		}
	}
}
