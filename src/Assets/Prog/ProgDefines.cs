/*
 * Holds a racer's numeric attributes in three structs and a class, filled either from a
 * comma-separated "id_value" string or from a ByteMessage stream of int id and float value pairs.
 * Each id is cast to BpAttributeType to pick the field to set. NitroCoreProperty, BaseProperty and
 * FinalProperty each keep a different subset of attributes. On the stream path every pair's float
 * is read even when its id is not handled, so the stream stays aligned. The percent getters divide
 * the stored value by 100 for display, and the subtraction helpers give field-by-field
 * differences. BpAllProperty is a plain bag of integer stats plus an id list used for membership
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

#region Player
/// <summary>
/// Neither ConstructProperty overload resets anything, so fields whose ids are absent from the
/// input keep their earlier values; call Clear first when a fresh set is wanted.
/// </summary>
public struct NitroCoreProperty
{
    public float maxNitro;
    public float scoreAddition;
    public float customSpeed;
    public float emissionSpeed;

    /// <summary>
    /// Formats with at most one rounded decimal: an emissionSpeed of 1250 gives "12.5%", 1000 gives
    /// "10%" and 1234 gives "12.3%".
    /// </summary>
    public string GetEmission()
    {
        return string.Format("{0}%", (emissionSpeed / 100).ToString("0.#"));
    }

    public string GetScoreAddition()
    {
        return string.Format("{0}%", (scoreAddition / 100).ToString("0.#"));
    }

    public void Clear()
    {
        maxNitro = 0;
        emissionSpeed = 0;
        customSpeed = 0;
        scoreAddition = 0;
    }

    /// <summary>
    /// Expects pieces like "id_value" joined by commas, with both parts parsed as integers. A
    /// non-numeric part, or an empty input string (which splits into one empty piece), makes
    /// int.Parse throw. A piece without '_' throws IndexOutOfRangeException on attr[1]. When an id
    /// repeats, the last piece wins.
    /// </summary>
    public void ConstructProperty(string coreAttr)
    {
        string[] attrArray = coreAttr.Split(',');
        foreach(var v in attrArray)
        {
            string[] attr = v.Split('_');
            int id = int.Parse(attr[0]);
            int para = int.Parse(attr[1]);
            switch((BpAttributeType)id)
            {
                case BpAttributeType.NitroCustomSpd:
                    customSpeed = para;
                    break;
                case BpAttributeType.MaxNitroFinal:
                    maxNitro = para;
                    break;
                case BpAttributeType.ScoreAddition:
                    scoreAddition = para;
                    break;
                case BpAttributeType.NitroEmissionSpeed:
                    emissionSpeed = para;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The stream holds a short count followed by that many pairs of an int id and a float value; a
    /// count of zero or less leaves every field untouched.
    /// </summary>
    public void ConstructProperty(ByteMessage bm)
    {
        short size = bm.readArrLength();
        for (short i = 0; i < size; i++)
        {
            int id = bm.readInt();
            switch ((BpAttributeType)id)
            {
                case BpAttributeType.NitroCustomSpd:
                    customSpeed = bm.readFloat();
                    break;
                case BpAttributeType.MaxNitroFinal:
                    maxNitro = bm.readFloat();
                    break;
                case BpAttributeType.ScoreAddition:
                    scoreAddition = bm.readFloat();
                    break;
                case BpAttributeType.NitroEmissionSpeed:
                    emissionSpeed = bm.readFloat();
                    break;
                default:
                    // The float is read and dropped so the next id is read from the right position
                    // in the stream.
                    float value = bm.readFloat();
                    break;
            }
        }
    }

    /// <summary>
    /// Subtracts right from left field by field, in place through ref: a left maxNitro of 100 minus
    /// a right maxNitro of 30 leaves 70 in the caller's variable.
    /// </summary>
    public static void LerpProperty(ref NitroCoreProperty left, NitroCoreProperty right)
    {
        left.customSpeed -= right.customSpeed;
        left.emissionSpeed -= right.emissionSpeed;
        left.maxNitro -= right.maxNitro;
        left.scoreAddition -= right.scoreAddition;
    }
}

public struct BaseProperty
{
    public float maxHp;
    public float accelerate;
    public float maxSpeed;
    public float scoreAddition;
    public float NitroEmissionSpeed;//推力
    public float MaxNitroFinal;//氮气收集量
    public float FinalEnergy;//当前语言中文翻译是  续航力
    public float FinalGoldModelPer;//速度星星含量
    public float FinalEnergyModelPer;//能量星星含量
    public float FinalMaxSpeedModelPer;//极速星星含量
    public float RaceResultGoldAddtion;//比赛结算 金币奖励值
    /// <summary>
    /// Resets only the first seven fields; FinalGoldModelPer, FinalEnergyModelPer,
    /// FinalMaxSpeedModelPer and RaceResultGoldAddtion keep their values.
    /// </summary>
    public void Clear()
    {
        maxHp = 0;
        accelerate = 0;
        maxSpeed = 0;
        scoreAddition = 0;
        NitroEmissionSpeed = 0;
        MaxNitroFinal = 0;
        FinalEnergy = 0;
    }

    /// <summary>
    /// Clears first, then sets only maxHp, scoreAddition, accelerate and maxSpeed. Nitro and energy
    /// values therefore end at zero after this call, while the four fields that Clear skips stay as
    /// they were. Other ids are ignored, and a repeated id keeps its last value.
    /// </summary>
    public void ReComposeProp(SpawnBase[] spList)
    {
        Clear();
        foreach (var v in spList)
        {
            BpAttributeType type = (BpAttributeType)v.id;
            switch (type)
            {
                case BpAttributeType.MaxHpFinal:
                    maxHp = v.para;
                    break;
                case BpAttributeType.ScoreAddition:
                    scoreAddition = v.para;
                    break;
                case BpAttributeType.AcceSpdFinal:
                    accelerate = v.para;
                    break;
                case BpAttributeType.MaxSpdFinal:
                    maxSpeed = v.para;
                    break;

                default:
                    break;
            }
        }
    }

    public string GetScoreAddition()
    {
        return string.Format("{0}%", (scoreAddition / 100).ToString("0.#"));
    }
    /// <summary>
    /// Reads only the id of each pair; GetPropertyByType reads the float itself, so the two methods
    /// must stay in step. Does not clear first.
    /// </summary>
    public void ConstructProperty(ByteMessage bm)
    {
        short size = bm.readArrLength();
        for (short i = 0; i < size; i++)
        {
            int id = bm.readInt();
            GetPropertyByType(id, bm);
        }
    }

    /// <summary>
    /// The float is read before the switch, so an id with no case still consumes its value. Eleven
    /// ids are handled, one field each.
    /// </summary>
    public void GetPropertyByType(int id,ByteMessage bm)
    {
        float para = bm.readFloat();
        switch ((BpAttributeType)id)
        {
            case BpAttributeType.MaxHpFinal:
                maxHp = para;
                break;
            case BpAttributeType.ScoreAddition:
                scoreAddition = para;
                break;
            case BpAttributeType.AcceSpdFinal:
                accelerate = para;
                break;
            case BpAttributeType.MaxSpdFinal:
                maxSpeed = para;
                break;
            case BpAttributeType.FinalGoldModelPer:
                FinalGoldModelPer = para;
                break;
            case BpAttributeType.FinalEnergyModelPer:
                FinalEnergyModelPer = para;
                break;
            case BpAttributeType.FinalMaxSpeedModelPer:
                FinalMaxSpeedModelPer = para;
                break;
            case BpAttributeType.RaceResultGoldAddtion:
                RaceResultGoldAddtion = para;
                break;
            case BpAttributeType.NitroEmissionSpeed:
                NitroEmissionSpeed = para;
                break;
            case BpAttributeType.MaxNitroFinal:
                MaxNitroFinal = para;
                break;
            case BpAttributeType.FinalEnergy:
                FinalEnergy = para;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Both operands are struct copies, so the caller's values are not changed. Only four fields
    /// are subtracted; every other field of the result is carried over from left. For example, a
    /// maxHp of 120 minus 100 gives 20, while left's FinalEnergy passes through as is.
    /// </summary>
    public static BaseProperty operator -(BaseProperty left, BaseProperty right)
    {
        left.maxHp -= right.maxHp;
        left.accelerate -= right.accelerate;
        left.maxSpeed -= right.maxSpeed;
        left.scoreAddition -= right.scoreAddition;

        return left;
    }
}
/// <summary>
/// Uses the same stream layout as BaseProperty but keeps seven attributes; Clear resets all seven.
/// </summary>
public struct FinalProperty
{
    public float FinalmaxHp;//最大血量
    public float Finalaccelerate;//加速度
    public float scoreAddition;//分数增幅
    public float FinalMaxNitro;//氮气收集量
    public float FinalNitroEmissionSpeed;//推力
    public float FinalEnergy;//当前语言中文翻译是  续航力
    public float RaceResultGoldAddtion;//比赛结算 金币奖励值
    public void Clear()
    {
        FinalmaxHp =0;
        Finalaccelerate = 0;
        scoreAddition = 0;
        FinalMaxNitro = 0;
        FinalNitroEmissionSpeed = 0;
        FinalEnergy = 0;
        RaceResultGoldAddtion = 0;
    }
    public string GetScoreAddition()
    {
        return string.Format("{0}%", (scoreAddition / 100).ToString("0.#"));
    }
    public void ConstructProperty(ByteMessage bm)
    {
        short size = bm.readArrLength();
        for (short i = 0; i < size; i++)
        {
            int id = bm.readInt();
            GetPropertyByType(id, bm);
        }
    }

    /// <summary>
    /// As in BaseProperty, the value is read first. MaxSpdFinal and the three model-per ids have no
    /// field here, so their values are read and discarded.
    /// </summary>
    public void GetPropertyByType(int id, ByteMessage bm)
    {
        float para = bm.readFloat();
        switch ((BpAttributeType)id)
        {
            case BpAttributeType.MaxHpFinal:
                FinalmaxHp = para;
                break;
            case BpAttributeType.ScoreAddition:
                scoreAddition = para;
                break;
            case BpAttributeType.AcceSpdFinal:
                Finalaccelerate = para;
                break;
            case BpAttributeType.MaxNitroFinal:
                FinalMaxNitro = para;
                break;
            case BpAttributeType.NitroEmissionSpeed:
                FinalNitroEmissionSpeed = para;
                break;
            case BpAttributeType.RaceResultGoldAddtion:
                RaceResultGoldAddtion = para;
                break;
            case BpAttributeType.FinalEnergy:
                FinalEnergy = para;
                break;
            default:
                break;
        }
    }
}
   

/// <summary>
/// Every integer starts at 0, and nothing in this class changes them.
/// </summary>
public class BpAllProperty
{
    public int MaxHp = 0;          //玩家的最大血量
    public int CurrHp = 0;         //玩家的当前血量
    public int Atk = 0;            //玩家的攻击力
    public int AcceSpd = 0;        //玩家加速度
    public int MaxSpd = 0;         //玩家最高时速
    public int CurrSpd = 0;        //玩家当前速度
    public int NitroGross = 0;     //玩家最大氮气量
    public int OneStageNitro = 0;  //玩家预备氮气量
    public int TwoStageNitro = 0;  //玩家加速氮气量
    public int ThreeStageNitro = 0;//玩家冲刺阶段氮气量
    public int JumpHeight = 0;     //玩家一段跳跳跃高度
    public int FallSpd = 0;        //玩家下落速度
    public int GlideFallSpd = 0;   //玩家滑翔下落速度
    public int NitroAddPer_Rlt = 0;   //吃到菜品氮气增幅比例
    public int NitroAddPer_Spr = 0;   //碰到喷氮氮气增幅比例
    public int GoldAddper = 0;   //终点获得金币增加比例
    public int ScoreAddper = 0;   //终点结算获得分数
    public int ExpAddper = 0;   //终点结算获得经验

    public int BeginRaceAccePer = 0;//玩家起步加速度比例
    public List<int> valuableList = new List<int>();
    public BpAllProperty()
    {
    }

    /// <summary>
    /// Linear search of valuableList; returns false until ids are added, and duplicates are
    /// allowed.
    /// </summary>
    public bool IsIdValuable(int id)
    {
        return valuableList.Contains(id);
    }
}
#endregion
