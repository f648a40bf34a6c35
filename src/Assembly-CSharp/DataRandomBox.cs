/*
 * Holds one random box row read from XML, keeping cond_probability as an unparsed string.
 * DeepClone copies the three fields.
 */
using System;
using System.Security;
using UnityEngine;

public class DataRandomBox
{
	public Int32	boxId { get; set; }
	public String	modelPath { get; set; }
	public String	condProbability { get; set; }

	public void initWithXml( SecurityElement child )
	{
		// box_id is required; the two strings stay null when absent.
		boxId = Int32.Parse(child.Attribute("box_id"));
		modelPath = child.Attribute("model_path");
		condProbability = child.Attribute("cond_probability");
	}

	public static DataRandomBox DeepClone( DataRandomBox srcData )
	{
		DataRandomBox bd = new DataRandomBox {
			boxId		= srcData.boxId,
			modelPath	= srcData.modelPath,
			condProbability = srcData.condProbability,
		};
		return bd;
	}
}
