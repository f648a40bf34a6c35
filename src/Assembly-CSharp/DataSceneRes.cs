/*
 * Holds the render setup of one race scene read from XML: prefab, sky, fog, lighting, lightmaps
 * and clip distances, with separate low-variant lightmap counts and clip. effectSuffix does extra
 * work: GetMatOffset turns it into a material offset and GetRaceBGM turns it into a music name.
 */
using System;
using System.Security;
using System.Globalization;

public class DataSceneRes
{
	public Int32	sceneResId { get; set; }
	public String	desc { get; set; }
	public Int32	hasLow { get; set; }
	public String	prefabName { get; set; }
	public String	skyBoxName { get; set; }
	public String	fogColor { get; set; }
	public Int32	fogType { get; set; }
	public Single	fogDensity { get; set; }
	public String	ambientLight { get; set; }
	public Int32	lightmapCount { get; set; }
	public Int32	lightmapCountLow { get; set; }
	public String	lightmapName { get; set; }
	public Int32	farClip { get; set; }
	public Int32	farClipLow { get; set; }
	public String	camPathName { get; set; }
	public String	finishPrefab { get; set; }
	public String	effectSuffix { get; set; }
	public Int32 	minY { get; set; }

	public void initWithXml( SecurityElement child )
	{
		// The integer attributes and fog_density are required and throw when missing; the string
		// fields stay null.
		sceneResId = Int32.Parse(child.Attribute("scene_res_id"));
		desc = child.Attribute("desc");
		hasLow = Int32.Parse(child.Attribute("has_low"));
		prefabName = child.Attribute("prefab_name");
		skyBoxName = child.Attribute("sky_box_name");
		fogColor = child.Attribute("fog_color");
		fogType = Int32.Parse(child.Attribute("fog_type"));
		fogDensity = Single.Parse(child.Attribute("fog_density"), CultureInfo.InvariantCulture);
		ambientLight = child.Attribute("ambient_light");
		lightmapCount = Int32.Parse(child.Attribute("lightmap_count"));
		lightmapCountLow = Int32.Parse(child.Attribute("lightmap_count_low"));
		lightmapName = child.Attribute("lightmap_name");
		farClip = Int32.Parse(child.Attribute("far_clip"));
		farClipLow = Int32.Parse(child.Attribute("far_clip_low"));
		camPathName = child.Attribute("cam_path_name");
		finishPrefab = child.Attribute("finish_prefab");
		effectSuffix = child.Attribute("effect_suffix");
		minY = Int32.Parse(child.Attribute("min_y"));
	}

	public static DataSceneRes DeepClone( DataSceneRes srcData )
	{
		// All 18 properties are integers, floats or strings, so the clone shares nothing that can
		// be changed through the source.
		DataSceneRes sr = new DataSceneRes {
			sceneResId		= srcData.sceneResId,	
			desc			= srcData.desc,
			hasLow			= srcData.hasLow,
			prefabName		= srcData.prefabName,
			skyBoxName		= srcData.skyBoxName,
			fogColor		= srcData.fogColor,
			fogType			= srcData.fogType,
			fogDensity		= srcData.fogDensity,
			ambientLight	= srcData.ambientLight,
			lightmapCount	= srcData.lightmapCount,
			lightmapCountLow = srcData.lightmapCountLow,
			lightmapName	= srcData.lightmapName,
			farClip			= srcData.farClip,
			farClipLow		= srcData.farClipLow,
			camPathName		= srcData.camPathName,
			finishPrefab	= srcData.finishPrefab,
			effectSuffix	= srcData.effectSuffix,
			minY			= srcData.minY,
		};
		return sr;
	}

	public Single GetMatOffset()
	{
		Single offset = 0.0f;
		// Suffixes map to steps of 0.165: "des" 0, "for" 0.165, "ice" 0.33, "cit" 0.495. Any other
		// suffix, null included, also gives 0 and cannot be told apart from "des". Matching is
		// case-sensitive.
		if( effectSuffix == "des" )
		{
			offset = 0;
		}
		else if ( effectSuffix == "for" )
		{
			offset = 0.165f;
		}
		else if( effectSuffix == "ice" )
		{
			offset = 0.33f;
		}
		else if( effectSuffix == "cit" )
		{
			offset = 0.495f;
		}
		return offset;
	}

	public String GetRaceBGM()
	{
		// Appends the suffix to the prefix; a null suffix gives the bare prefix, since string
		// concatenation treats null as empty.
		return SoundConstant.BGM_RACE_PREFIX + effectSuffix;
	}
}
