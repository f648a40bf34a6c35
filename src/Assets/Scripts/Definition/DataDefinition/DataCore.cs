/*
 * Holds core definitions read from XML: DataCoreBase describes a core itself, and DataCoreStar
 * describes one star level of a core. DataCoreBase.initWithXml copies plain attributes, then
 * parses several packed strings: unlock conditions into id and threshold pairs, the effect3 scale
 * and rotation into vectors, coreAttr into defaultPropertyl, and per-rabbit position, rotation and
 * effect offsets into dictionaries keyed by rabbit id. The Get*Adjust methods read those
 * dictionaries and return a default for missing ids. Both DeepClone methods return new instances,
 * and DataCoreBase copies its lists, dictionaries and condition arrays into new containers.
 */
using UnityEngine;
using System;
using System.Security;
using System.Globalization;
using System.Collections.Generic;


public class DataCoreBase
{
	public int previousId;
	public CoreTreeType CoreType;
	public int goldCost;
	public int diamonCost;
	/// <summary>
	/// The raw unlock string is kept so DeepClone can copy it; coreConditions holds its parsed
	/// form.
	/// </summary>
	private string unlock_condition;
	/// <summary>
	/// Each entry is a two-element array {conditionId, threshold}. The list is empty when
	/// unlock_condition is empty or missing.
	/// </summary>
	public List<int[]> coreConditions;
	public Vector3 coreEvoRocate;
	public Vector3 coreEvoScale;
	public NitroCoreProperty defaultPropertyl;
	/// <summary>
	/// Keyed by rabbit id, filled from pos_adjust and read through GetPosAdjust.
	/// </summary>
	public Dictionary<int, Vector3> posAdjustDict = new Dictionary<int, Vector3>();
	/// <summary>
	/// Gets entries only for pos_adjust segments that carry a third part, so it can have fewer keys
	/// than posAdjustDict.
	/// </summary>
	public Dictionary<int, Quaternion> rotateAdjustDict = new Dictionary<int, Quaternion>();
	public Dictionary<int, Vector3> effect1PosAdjustDict = new Dictionary<int, Vector3>();
	public DataCoreBase()
    {

    }
    
    
    
    public int coreId { get; set; }

    public string coreIcon { get; set; }

    public string coreName { get; set; }

    public string coreDesc { get; set; }

    public int coreDefaultStar { get; set; }

    public int coreChipId { get; set; }

    public int coreChipCount { get; set; }

    public string modelPath { get; set; }

    public string effect1 { get; set; }

    public string effect1PosAdjust { get; set; }

    public string effect2 { get; set; }

    public string effect2PosAdjust { get; set; }

    public int rabbitActType { get; set; }

    public int animationType { get; set; }

    public string posAdjust { get; set; }

   	public float coreUiScale {get;set;}

	public string coreAttr { get; set; }

    public void initWithXml(SecurityElement child)
    {
        goldCost = int.Parse(child.Attribute("coin_cost"));
        diamonCost = int.Parse(child.Attribute("diamond_cost"));
        previousId = int.Parse(child.Attribute("before_core_id"));
        // The integer is cast straight to the enum, so a value with no matching member is kept as
        // is, without error.
        CoreType = (CoreTreeType)(int.Parse(child.Attribute("core_type")));
        unlock_condition = child.Attribute("unlock_condition");
        coreConditions = new List<int[]>();
        if (!string.IsNullOrEmpty(unlock_condition))
        {
            // For example, "3_10,5_2" yields {3,10} and {5,2}. Each part needs an underscore;
            // otherwise subArr[1] is out of range and parsing throws.
            String[] conArr = unlock_condition.Split(',');
            for (int i = 0; i < conArr.Length; i++)
            {
                string[] subArr = conArr[i].Split('_');
                int conditionId = int.Parse(subArr[0]);
                int threshold = int.Parse(subArr[1]);
                coreConditions.Add(new int[] { conditionId, threshold });
            }
        }
        coreId = int.Parse(child.Attribute("core_id"));
        coreIcon = child.Attribute("core_icon");
        coreName = child.Attribute("core_name");
        coreDesc = child.Attribute("core_desc");
        coreDefaultStar = int.Parse(child.Attribute("core_default_star"));
        coreChipId = int.Parse(child.Attribute("core_chip_id"));
        coreChipCount = int.Parse(child.Attribute("core_chip_count"));
        modelPath = child.Attribute("model_path");
        effect1 = child.Attribute("effect1");
        effect1PosAdjust = child.Attribute("effect1_pos_adjust");
        effect2 = child.Attribute("effect2");
        effect2PosAdjust = child.Attribute("effect2_pos_adjust");
        rabbitActType = int.Parse(child.Attribute("rabbit_act_type"));
        animationType = int.Parse(child.Attribute("animation_type"));
        posAdjust = child.Attribute("pos_adjust");

        coreAttr = child.Attribute("core_attr");
        coreUiScale = float.Parse(child.Attribute("core_ui_scale"), CultureInfo.InvariantCulture);
		string rotation = child.Attribute("effect3_rotation");
		string scale = child.Attribute("effect3_scale");
		// Both effect3 strings need at least three comma-separated floats; for example, "1,1,1"
		// gives a scale of (1,1,1). A missing attribute makes Split throw. Scale is parsed before
		// rotation.
		string[] tExtraArr = scale.Split(',');
		coreEvoScale = new Vector3(float.Parse(tExtraArr[0], CultureInfo.InvariantCulture), float.Parse(tExtraArr[1], CultureInfo.InvariantCulture), float.Parse(tExtraArr[2], CultureInfo.InvariantCulture));
		tExtraArr = rotation.Split(',');
		coreEvoRocate = new Vector3(float.Parse(tExtraArr[0], CultureInfo.InvariantCulture), float.Parse(tExtraArr[1], CultureInfo.InvariantCulture), float.Parse(tExtraArr[2], CultureInfo.InvariantCulture));

		// Hands the raw coreAttr string read above to defaultPropertyl.ConstructProperty.
		defaultPropertyl.ConstructProperty(coreAttr);

		// pos_adjust is a #-separated list of rabbitId_offset or rabbitId_offset_rotation
		// segments. The offset and rotation texts go to BpUtil.GetVectorWithStr, and the rotation
		// becomes a quaternion read as Euler angles. Because each segment is split on '_', the
		// vector texts cannot contain underscores. A repeated rabbit id makes Dictionary.Add
		// throw.
		if (!string.IsNullOrEmpty(posAdjust)) {
			string[] paramArr = posAdjust.Split('#');
			for (int i = 0; i < paramArr.Length; i++) {
				if(!string.IsNullOrEmpty(paramArr [i])){//策划有时会在#后面多加一个#
					string[] tParamArr = paramArr[i].Split('_');
					Vector3 offset = BpUtil.GetVectorWithStr(tParamArr[1]);
					posAdjustDict.Add(int.Parse(tParamArr[0]), offset);
					if(tParamArr.Length > 2){
						Vector3 rotate = BpUtil.GetVectorWithStr(tParamArr[2]);
						rotateAdjustDict.Add(int.Parse(tParamArr[0]),Quaternion.Euler(rotate));
					}
				}

			}
		}


		// Uses the same segment format as pos_adjust, but only the offset is read and any third
		// part is ignored.
		if (!string.IsNullOrEmpty(effect1PosAdjust)) {
			string[] paramArr = effect1PosAdjust.Split('#');
			for (int i = 0; i < paramArr.Length; i++) {
				if(!string.IsNullOrEmpty(paramArr [i])){//策划有时会在#后面多加一个#
					string[] tParamArr = paramArr[i].Split('_');
					Vector3 offset = BpUtil.GetVectorWithStr(tParamArr[1]);
					effect1PosAdjustDict.Add(int.Parse(tParamArr[0]), offset);

				}
				
			}
		}
    }

    /// <summary>
    /// Dictionaries are copied entry by entry and each condition array is cloned; defaultPropertyl
    /// and the vector fields are assigned directly.
    /// </summary>
    public static DataCoreBase DeepClone(DataCoreBase srcData)
    {
        return new DataCoreBase
        {
            coreId = srcData.coreId,
            coreIcon = srcData.coreIcon,
            coreName = srcData.coreName,
            coreDesc = srcData.coreDesc,
            coreDefaultStar = srcData.coreDefaultStar,
            coreChipId = srcData.coreChipId,
            coreChipCount = srcData.coreChipCount,
            modelPath = srcData.modelPath,
            effect1 = srcData.effect1,
            effect1PosAdjust = srcData.effect1PosAdjust,
            effect2 = srcData.effect2,
            effect2PosAdjust = srcData.effect2PosAdjust,
            rabbitActType = srcData.rabbitActType,
            animationType = srcData.animationType,
            posAdjust = srcData.posAdjust,
            goldCost = srcData.goldCost,
            diamonCost = srcData.diamonCost,
            previousId = srcData.previousId,
            CoreType = srcData.CoreType,
            unlock_condition = srcData.unlock_condition,
            coreConditions = srcData.coreConditions == null ? null : srcData.coreConditions.ConvertAll(c => (int[])c.Clone()),
            coreEvoRocate = srcData.coreEvoRocate,
            coreEvoScale = srcData.coreEvoScale,
            defaultPropertyl = srcData.defaultPropertyl,
            posAdjustDict = new Dictionary<int, Vector3>(srcData.posAdjustDict),
            rotateAdjustDict = new Dictionary<int, Quaternion>(srcData.rotateAdjustDict),
            effect1PosAdjustDict = new Dictionary<int, Vector3>(srcData.effect1PosAdjustDict),
            coreAttr = srcData.coreAttr,
            coreUiScale = srcData.coreUiScale,
        };
    }

	public Vector3 GetPosAdjust(int rabbitId)
	{
		// The remap of 16 to 10 is repeated in all three getters. An id with no entry in the
		// dictionary yields Vector3.zero.
		if (rabbitId == 16)		//bug fix. 策划会把机器人图兔子id设为16
			rabbitId = 10;

		if (posAdjustDict.ContainsKey(rabbitId))
			return posAdjustDict [rabbitId];
		return Vector3.zero;
	}

	/// <summary>
	/// Returns Quaternion.identity, meaning no rotation, when the rabbit id has no rotation entry.
	/// This includes every id whose pos_adjust segment had only two parts.
	/// </summary>
	public Quaternion GetRotateAdjust(int rabbitId)
	{
		if (rabbitId == 16)		//bug fix. 策划会把机器人图兔子id设为16
			rabbitId = 10;

		if (rotateAdjustDict.ContainsKey(rabbitId))
			return rotateAdjustDict [rabbitId];
		return Quaternion.identity; 
	}

	public Vector3 GetEffect1PosAdjust(int rabbitId)
	{
		if (rabbitId == 16)		//bug fix. 策划会把机器人图兔子id设为16
			rabbitId = 10;

		if (effect1PosAdjustDict.ContainsKey(rabbitId))
			return effect1PosAdjustDict [rabbitId];
		return Vector3.zero;
	}
}

/// <summary>
/// One star level of a core, read from an XML element. Every field except attAddition and
/// coreSkillupDesc is an integer.
/// </summary>
public class DataCoreStar
{
    public DataCoreStar()
    {

    }

    public int coreId { get; set; }

    public int coreStar { get; set; }

    public int upgradeChipId { get; set; }

    public int upgradeChipCount { get; set; }

    public int repairCoinCost { get; set; }

    public int durableCost { get; set; }

    public string attAddition { get; set; }

    public int coreSkillId { get; set; }

    public int coreSkillLevel { get; set; }

    public string coreSkillupDesc { get; set; }

    public void initWithXml(SecurityElement child)
    {
        coreId = int.Parse(child.Attribute("core_id"));
        coreStar = int.Parse(child.Attribute("core_star"));
        upgradeChipId = int.Parse(child.Attribute("upgrade_chip_id"));
        upgradeChipCount = int.Parse(child.Attribute("upgrade_chip_count"));
        repairCoinCost = int.Parse(child.Attribute("repair_coin_cost"));
        durableCost = int.Parse(child.Attribute("durable_cost"));
        // A percent sign is appended at load, so an attribute of "15" is stored as "15%" and a
        // missing one as "%". DeepClone copies the stored text, so the sign is not added twice.
        attAddition = child.Attribute("att_addition") + "%";
        coreSkillId = int.Parse(child.Attribute("core_skill_id"));
        coreSkillLevel = int.Parse(child.Attribute("core_skill_level"));
        coreSkillupDesc = child.Attribute("core_skillup_desc");
    }

    public static DataCoreStar DeepClone(DataCoreStar srcData)
    {
        return new DataCoreStar
        {
            coreId = srcData.coreId,
            coreStar = srcData.coreStar,
            upgradeChipId = srcData.upgradeChipId,
            upgradeChipCount = srcData.upgradeChipCount,
            repairCoinCost = srcData.repairCoinCost,
            durableCost = srcData.durableCost,
            attAddition = srcData.attAddition,
            coreSkillId = srcData.coreSkillId,
            coreSkillLevel = srcData.coreSkillLevel,
            coreSkillupDesc = srcData.coreSkillupDesc,
        };
    }
}
