/// <summary>
/// Event argument structs compared through ArgsEquals. The incoming args are cast to the same
/// struct type, so args of another type throw InvalidCastException. CoreWearAgrs compares only
/// coreId and ignores rabbitId, and GuideEventArgs matches any args.
/// </summary>
public struct CoreUpgradeArgs : IDalsarexEventArgs {
	public int coreId;
	public int targetLv;
	public bool ArgsEquals( IDalsarexEventArgs args ) {
		CoreUpgradeArgs _args = ( CoreUpgradeArgs )args;
		return coreId == _args.coreId && targetLv == _args.targetLv;
	}
}

public struct CoreTabSelectd : IDalsarexEventArgs {
	public int coreTabIndex;
	public bool ArgsEquals( IDalsarexEventArgs args ) {
		CoreTabSelectd _args = ( CoreTabSelectd )args;
		return coreTabIndex == _args.coreTabIndex;
	}
}

public struct EquipTabSelect : IDalsarexEventArgs
{
	public int tabSelectIndex;
	public bool ArgsEquals( IDalsarexEventArgs args ) {
		EquipTabSelect _args = ( EquipTabSelect )args;
		return tabSelectIndex == _args.tabSelectIndex;
	}
}

public struct CoreWearAgrs : IDalsarexEventArgs {
	public int coreId;
	public int rabbitId;
	public bool ArgsEquals( IDalsarexEventArgs args ) {
		CoreWearAgrs _args = ( CoreWearAgrs )args;
		return coreId == _args.coreId;
	}
}

public struct GuideEventArgs : IDalsarexEventArgs {
	public bool ArgsEquals( IDalsarexEventArgs args ) {
		return true;
	}
}
