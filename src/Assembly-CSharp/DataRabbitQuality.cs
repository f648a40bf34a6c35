/*
 * Holds the stat caps for one rabbit quality tier, read from XML where every attribute is a
 * required integer. DeepClone copies all seven values into a new object.
 */
using System;
using System.Security;

public class DataRabbitQuality
{
	public Int32	rabbitQuality { get; set; }
	public Int32	rabbitMaxHp { get; set; }
	public Int32	rabbitAttack { get; set; }
	public Int32	rabbitAccelerate { get; set; }
	public Int32	rabbitMaxSpeed { get; set; }
	public Int32	rabbitMaxNitro { get; set; }
	public Int32	qualityMaxLevel { get; set; }

	public void initWithXml( SecurityElement child )
	{
		// Int32.Parse throws on a missing or non-integer attribute, which leaves the fields after
		// it unset.
		rabbitQuality = Int32.Parse(child.Attribute("rabbit_quality"));
		rabbitMaxHp = Int32.Parse(child.Attribute("rabbit_max_hp"));
		rabbitAttack = Int32.Parse(child.Attribute("rabbit_attack"));
		rabbitAccelerate = Int32.Parse(child.Attribute("rabbit_accelerate"));
		rabbitMaxSpeed = Int32.Parse(child.Attribute("rabbit_max_speed"));
		rabbitMaxNitro = Int32.Parse(child.Attribute("rabbit_max_nitro"));
		qualityMaxLevel = Int32.Parse(child.Attribute("quality_max_level"));
	}

	public static DataRabbitQuality DeepClone( DataRabbitQuality srcData )
	{
		// All fields are value types, so the clone shares nothing with the source.
		DataRabbitQuality rq = new DataRabbitQuality {
			rabbitQuality	= srcData.rabbitQuality,
			rabbitMaxHp = srcData.rabbitMaxHp,
			rabbitAttack = srcData.rabbitAttack,
			rabbitAccelerate = srcData.rabbitAccelerate,
			rabbitMaxSpeed = srcData.rabbitMaxSpeed,
			rabbitMaxNitro = srcData.rabbitMaxNitro,
			qualityMaxLevel = srcData.qualityMaxLevel,
		};
		return rq;
	}
}
