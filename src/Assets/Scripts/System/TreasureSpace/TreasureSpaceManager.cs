/*
 * Holds data for the treasure space screens: three spaces (gold, energy and box) read from one
 * message, and a list of pieces read from another. SetCurType selects a space screen, while
 * SetCurPiece selects a piece and swaps it into the field of its type. GetTSInfo therefore serves
 * both modes from the same three fields. bigType records which of the two screens was chosen last.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TreasureSpaceManager : SingletonBase<TreasureSpaceManager>
{
    public TreasureBigType bigType;//当前大界面类型  1 特殊空间界面打开 2 碎片界面打开

    /// <summary>
    /// 是否是双倍收益
    /// </summary>
    public bool isDoubleGold;

    //当前特殊游戏类型
    public TreasureSpaceType curType;

    /// <summary>
    /// 金币空间
    /// </summary>
    public TreasureSpaceInfo treasureGoldInfo;

    /// <summary>
    /// 能量空间
    /// </summary>
    public TreasureSpaceInfo treasureEnergyInfo;

    /// <summary>
    /// 宝箱空间
    /// </summary>
    public TreasureSpaceInfo treasureBoxInfo;

    /// <summary>
    /// 碎片模式下用到的列表
    /// </summary>
    public List<TreasureSpaceInfo> pieceList = new List<TreasureSpaceInfo>();

    /// <summary>
    /// 碎片的开启剩余次数
    /// </summary>
    public int pieceRemainCount;

    /// <summary>
    /// 是否是欢乐时刻即双倍产出开启
    /// </summary>
    public bool pieceIsDoubleCount;

    /// <summary>
    /// 碎片模型当前选中的碎片
    /// </summary>
    public int curPieceIndex;

    public static TreasureSpaceManager getInstanceLua()
    {
        return TreasureSpaceManager.getInstance();
    }

    /// <summary>
    /// 初始化页面数据
    /// </summary>
    /// <param name="bm">Bm.</param>
    public void InitTSData(ByteMessage bm)
    {
        // The shared ap value comes first in the message and is copied into all three infos.
        int ap = bm.readInt();
        treasureGoldInfo = new TreasureSpaceInfo();
        treasureEnergyInfo = new TreasureSpaceInfo();
        treasureBoxInfo = new TreasureSpaceInfo();
        // Each InitWithBm call consumes its own part of the message, so the gold, energy, box
        // order must match the message layout.
        treasureGoldInfo.InitWithBm(bm);
        treasureGoldInfo.tsType = TreasureSpaceType.Gold;
        treasureGoldInfo.ap = ap;
        treasureEnergyInfo.InitWithBm(bm);
        treasureEnergyInfo.tsType = TreasureSpaceType.Energy;
        treasureEnergyInfo.ap = ap;
        treasureBoxInfo.InitWithBm(bm);
        treasureBoxInfo.tsType = TreasureSpaceType.Box;
        treasureBoxInfo.ap = ap;
    }


    /// <summary>
    /// 初始化碎片用到的数据
    /// </summary>
    /// <param name="bm">Bm.</param>
    public void InitTSData4Piece(ByteMessage bm)
    {
        // Cleared first, so a repeated message replaces the list rather than growing it.
        pieceList.Clear();
        pieceRemainCount = bm.readInt();
        pieceIsDoubleCount = bm.readBool();

        // The remaining count and the double flag come before the array length; one piece is then
        // read per element.
        int count = bm.readArrLength();
        
        for (int i = 0; i < count; i++)
        {
            TreasureSpaceInfo info = new TreasureSpaceInfo();
            info.InitPieceWithBm(bm);
            pieceList.Add(info);
        }
    }

    public TreasureSpaceInfo GetTSInfo()
    {
        // Any type other than Gold or Energy returns the box info.
        if (curType == TreasureSpaceType.Gold)
        {
            return treasureGoldInfo;
        }
        else if (curType == TreasureSpaceType.Energy)
        {
            return treasureEnergyInfo;
        }
        else
        {
            return treasureBoxInfo;
        }
    }

    public void SetCurType(int type)
    {
        curType = (TreasureSpaceType)type;
        // -1 marks that no piece is selected in space mode.
        curPieceIndex = -1;
        bigType = TreasureBigType.TreasureSpace;
    }

    /// <summary>
    /// 设置碎片模式下选取的碎片 供前台查询用
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetCurPiece(int index)
    {
        curPieceIndex = index;
        // index must lie within pieceList; the piece's own tsType becomes curType.
        curType = pieceList[curPieceIndex].tsType;

        // The piece replaces the field for its type, so GetTSInfo returns it until InitTSData or
        // another SetCurPiece overwrites that field.
        if (curType == TreasureSpaceType.Gold)
        {
            treasureGoldInfo = pieceList[curPieceIndex];
        }
        else if (curType == TreasureSpaceType.Energy)
        {
            treasureEnergyInfo = pieceList[curPieceIndex];
        }
        else
        {
            treasureBoxInfo = pieceList[curPieceIndex];
        }

        bigType = TreasureBigType.RabbitPiece;
    }

}
