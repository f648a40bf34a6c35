/*
 * Builds one obstacle placement from an XML element. Required attributes are parsed strictly. The
 * key waypoint index and the two trigger settings are optional and fall back to defaults when they
 * are absent.
 */
using UnityEngine;
using System;
using System.Security;
using System.Globalization;

public class DataObstacleTemplate
{
	public Vector3		position;
	public Vector3		rotation;
	public Vector3		scale;
	public Int32		obstacleType = 0;
	public Int32		obstacleId = 0;
	public Boolean		perfectTriggerActive = false;
	public Boolean		goodTriggerActive = false;
	public Single		goodTriggerY = 0.0f;
	public Single		goodTriggerScaleY = 0.0f;
	public Int32		keyWpIndex = 0;

	public void initWithXml( SecurityElement child )
	{
		// SecurityElement.Attribute returns null for a missing attribute, and Int32.Parse throws
		// on null, so obstacle_type and obstacle_id are required.
		obstacleType = Int32.Parse( child.Attribute( "obstacle_type" ) );
		obstacleId = Int32.Parse( child.Attribute( "obstacle_id" ) );

		position = new Vector3( Single.Parse( child.Attribute( "pos_x" ), CultureInfo.InvariantCulture ), Single.Parse( child.Attribute( "pos_y" ), CultureInfo.InvariantCulture ), Single.Parse( child.Attribute( "pos_z" ), CultureInfo.InvariantCulture ) );
		// Rotation reads the "rocation_" attribute names as they stand. initWithXml does not
		// assign scale.
		rotation = new Vector3( Single.Parse( child.Attribute( "rocation_x" ), CultureInfo.InvariantCulture ), Single.Parse( child.Attribute( "rocation_y" ), CultureInfo.InvariantCulture ), Single.Parse( child.Attribute( "rocation_z" ), CultureInfo.InvariantCulture ) );
		Int32 kwi = 0;
		// A missing or non-numeric key_wp_index leaves kwi at 0 instead of throwing.
		Int32.TryParse( child.Attribute( "key_wp_index" ), out kwi);
		keyWpIndex = kwi;
		perfectTriggerActive = true;	// 默认有效
		String data = child.Attribute( "p_trigger" );
		if ( null != data )
		{
			// Only an absent attribute keeps the default true; a present value that TryParse
			// cannot read, such as "1", sets the flag to false.
			Boolean.TryParse( data, out perfectTriggerActive );
		}
		goodTriggerActive = true;		// 默认有效
		data = child.Attribute( "g_trigger" );
		if( null != data )
		{
			Boolean.TryParse( data, out goodTriggerActive );
		}
		goodTriggerY = Single.MaxValue;	// 默认是Single最大值
		data = child.Attribute( "g_trigger_y" );
		if( null != data )
		{
			// The same holds for the floats: an absent attribute keeps Single.MaxValue, but an
			// unreadable value leaves 0.
			Single.TryParse( data, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out goodTriggerY );
		}
		goodTriggerScaleY = Single.MaxValue; // 默认是Single最大值
		data = child.Attribute( "g_trigger_sy" );
		if( null != data )
		{
			Single.TryParse( data, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out goodTriggerScaleY );
		}
	}
}
