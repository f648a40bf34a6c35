/*
 * Editor settings for obstacle patches: folder name, waypoint name prefix and waypoint colour.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

public class ObstaclePatchInfo : MonoBehaviour
{ 
    //base info
    public string editorFolderName = "obstacleImplent";
    public string editorWaypointPrefix = "WP";
    public Color editorWaypointColor = Color.red;
}
