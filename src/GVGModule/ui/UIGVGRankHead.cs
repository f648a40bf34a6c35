/*
 * Shows one racer in the strip: the icon is framed in the team colour, and a rank label and arrow
 * appear only for the local player. InitWithData must run first because it stores the info that
 * UpdateHead rereads on every refresh. UpdateHead writes the rank and, once the racer has finished
 * or lost connection, shows the cross and greys the icon.
 */
using UnityEngine;
using UnityEngine.UI;

//对战信息头像combo
public class UIGVGRankHead : MonoBehaviour 
{
	//Init 
	public UIPlayerIconItem playerIcon;
	public Text txtRank;
	public Image imgCross;		//离线或结束标记
	public Image imgArrow;			//是自己的，箭头
	

	//Init Data
	private RacePlayerSimpleInfo _simpleInfo;
	private RectTransform _rectTrans;

	public void InitWithData(RacePlayerSimpleInfo simpleInfo)
	{
		imgCross.gameObject.SetActive(false);

		playerIcon.SetContent(simpleInfo.playerIcon, simpleInfo.playerId, 0);
		if(simpleInfo.isPlayer) {
			txtRank.gameObject.SetActive(true);
			imgArrow.gameObject.SetActive(true);
			// A rank of 0 leaves the label unchanged until the first UpdateHead.
			if(simpleInfo.rank != 0){
				txtRank.text = simpleInfo.rank.ToString();
			}
		}else{
			txtRank.gameObject.SetActive(false);
			imgArrow.gameObject.SetActive(false);
		}

		if(simpleInfo.teamType == TeamType.Blue) {
			playerIcon.SetFrameColor(DalsarexConstant.COLOR_GVG_BLUE);
		}else{
			playerIcon.SetFrameColor(DalsarexConstant.COLOR_GVG_RED);
		}

		_simpleInfo = simpleInfo;
		_rectTrans = this.GetComponent<RectTransform>();
	}

	//排名改变
	public void UpdateHead() 
	{
		txtRank.text = _simpleInfo.rank.ToString();
		// Nothing here hides the cross again, so once shown it stays until InitWithData runs.
		if(_simpleInfo.isFinish) {
			//比赛完成了，显示叉叉
			imgCross.gameObject.SetActive(true);
			playerIcon.SetHeadGray();
		} else if(_simpleInfo.isLostConnect) {
			//掉线了，显示叉叉
			imgCross.gameObject.SetActive(true);
			playerIcon.SetHeadGray();
		}
	}

}
