/*
 * Before the base widget lookup runs, starts a new tag dictionary and fills it from this
 * transform's children, passing the guide manager's current guide-state flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuideModule : UIScriptModule
{
	public override void FindWidget( string path )
    {
        widgetWithTagDict = new Dictionary<string, Transform>();
        CollectTagDictInChilden( transform, false, RookieGuideManager.Instance.IsInGuideState, false );
        base.FindWidget( path );
    }
}
