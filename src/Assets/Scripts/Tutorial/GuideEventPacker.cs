/*
 * Turns guide step descriptions into DalsarexEvent objects and checks whether a step's goal
 * already holds in the live game state. The string overload splits an underscore-separated config
 * value into a type id and integer parameters, then hands them to the typed overloads. Each typed
 * overload builds the args class that matches the event type. IsGuideEventComplete casts those
 * same args classes back, so the fields filled in PackEvent(DalsarexEventType, int[]) must match
 * what it reads. GuideStage uses that check to skip guide parts the player has already finished.
 */
using UnityEngine;

public static class GuideEventPacker{

    /// <summary>
    /// Parses a config string such as "7_12_1" into type 7 with parameters {12, 1}. A bare "7"
    /// takes the parameterless overload instead.
    /// </summary>
    public static DalsarexEvent PackEvent(string xmlData){
        // Each piece must be an integer; int.Parse throws FormatException on anything else,
        // including an empty string.
        string[] strDatas = xmlData.Split(new char[]{'_'});
        // The first piece is always the event type id and is cast to DalsarexEventType without a
        // range check.
        int typeId = int.Parse(strDatas[0]);
       
        // A length above 1 means at least one parameter follows the type id.
        if(strDatas.Length>1){
            int[] paras = new int[strDatas.Length -1];
            for(int i = 1; i < strDatas.Length; ++i){
                // Parameters are shifted down by one, so "7_12_1" gives paras[0] = 12 and paras[1]
                // = 1.
                paras[i-1] = int.Parse(strDatas[i]);
            }
            return PackEvent((DalsarexEventType)typeId, paras);
        }else{
           
            return PackEvent((DalsarexEventType)typeId);
        }
    }

    /// <summary>
    /// Reports whether the goal of a guide event is already met, reading player, level, core and
    /// system state through their singletons. The args cast in each case requires the event to have
    /// been built by the matching PackEvent case.
    /// </summary>
    public static bool IsGuideEventComplete(DalsarexEvent gEvent){
        switch(gEvent.eventType){
           
            case DalsarexEventType.GoLevelDetail:{
                        GoLevelDetailArgs args = (GoLevelDetailArgs)gEvent.args;
                        return LevelInfoController.Instance.IsLevelGuideComplete(args.levelId, args.levelStage);
                    }
            case DalsarexEventType.RabbitSelected:{
                        RabbitSelectArgs args = (RabbitSelectArgs)gEvent.args;
                        // A selection counts as done only while this rabbit is the one currently
                        // set for racing.
                        return args.rabbitId == GameManager._Player.GetOnRaceRabbitId();
                    }
            case DalsarexEventType.RabbitSelectWithUpgrade:
                    {
                        RabbitSelectWithUpgradeArgs args = (RabbitSelectWithUpgradeArgs)gEvent.args;
                        // Done when the rabbit is already on race, or its current level reaches
                        // targetLv.
                        return args.rabbitId == GameManager._Player.GetOnRaceRabbitId() ||  GameManager._Player.GetRabbit(args.rabbitId).NowLv >= args.targetLv;
                    }
            case DalsarexEventType.RabbitUpgrade:{
                        RabbitUpgradeArgs args = (RabbitUpgradeArgs)gEvent.args;
                        return GameManager._Player.GetRabbit(args.rabbitId).NowLv >= args.targetLevel;
                    }
            case DalsarexEventType.SelectAvatar:{
                        SelectAvatarArgs args = (SelectAvatarArgs)gEvent.args;
                        // The avatar id is resolved through config data, which supplies both the
                        // owning rabbit and the avatar id to compare.
                        DataRabbitAvatar data = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(args.avatarId);
                        return GameManager._Player.GetRabbit(data.rabbitId).NowAvId == data.avatId;
                    }
            case DalsarexEventType.RabbitEvolute:{
                        RabbitEvoluteArgs args = (RabbitEvoluteArgs)gEvent.args;
                        return GameManager._Player.GetRabbit(args.rabbitId).Quality >= args.quality;
                    }
            case DalsarexEventType.BuyRaceItem:{
                        BuyRaceItemArgs args = (BuyRaceItemArgs)gEvent.args;
                        // Delegates to the race preparation state, so the answer depends on what
                        // is currently selected there.
                        return RacePrepareManager.Instance.HaveItemSelectedOption(args.raceItemId);
                    }
            case DalsarexEventType.CoreUpgrade:{
                        CoreUpgradeArgs args = (CoreUpgradeArgs)gEvent.args;
                        return NitroCoreInfoController.Instance.GetCoreInfo(args.coreId).NowLevel >= args.targetLv;
                    }
            case DalsarexEventType.CoreForge:{
                        CoreForgeArgs args = (CoreForgeArgs)gEvent.args;
                        // A core counts as forged once it can no longer be summoned.
                        return !NitroCoreInfoController.Instance.GetCoreInfo(args.coreId).CanSummon;
                    }
            case DalsarexEventType.CoreWear:{
                        CoreWearAgrs args = (CoreWearAgrs)gEvent.args;
                        // Complete only when exactly this core is the one currently worn.
                        return NitroCoreInfoController.Instance.OnWearedCore == args.coreId;
                    }
            case DalsarexEventType.SystemUnlock:{
                        SystemUnlockArgs args = (SystemUnlockArgs)gEvent.args;   
                        return SystemInfoManager.Instance.IsSystemEffectStatus(args.systemId);
                    }
            // Types without a case here are never treated as already complete, so GuideStage never
            // skips a step because of them.
            default:{
                    return false;
                }
        }
    }
    /// <summary>
    /// Builds an event that carries only its type, with an empty GuideEventArgs instance as args.
    /// </summary>
    public static DalsarexEvent PackEvent(DalsarexEventType gType){
        DalsarexEvent gEvt = new DalsarexEvent(gType);
        gEvt.args = new GuideEventArgs();
        return gEvt;
    }
    /// <summary>
    /// Builds the arrow-target event for a UI widget. justMove is stored alongside the widget in
    /// the args.
    /// </summary>
    public static DalsarexEvent PackEvent(DalsarexEventType gType, Transform target, bool justMove = false){
       
        DalsarexEvent gEvt = new DalsarexEvent(gType);
        if(gType == DalsarexEventType.SetGuideArrowWidget){
            SetGuideArrowWidgetAgrs args = new SetGuideArrowWidgetAgrs();
            args.widget = target;
            args.justMove = justMove;
            gEvt.args = args;
        }
        else{
            // Any type other than SetGuideArrowWidget returns null rather than an event, so
            // callers must pass that type.
            return null;
        }
        return gEvt;
    }
    /// <summary>
    /// Fills the args class that matches gType from positional integers. Cases read paras[0], and
    /// some also read paras[1], so the array must be at least that long or indexing throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static DalsarexEvent PackEvent(DalsarexEventType gType, int[] paras){
        DalsarexEvent gEvt = new DalsarexEvent(gType);
        switch(gType){
            case DalsarexEventType.GoLevelDetail:{
                    GoLevelDetailArgs args = new GoLevelDetailArgs();
                    args.levelId = paras[0];
                    // Level guides use two parameters, level and stage. For example {12, 0} gives
                    // levelId 12 and levelStage 0.
                    args.levelStage = paras[1];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.EnterLevel: {
                    EnterLevelArgs args = new EnterLevelArgs();
                    args.levelId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.CloseCanvas: {
                    CloseUIArgs args = new CloseUIArgs();
                    // The integer is cast straight to UIRootType, so it must be that enum's
                    // underlying value.
                    args.closedRootType = (UIRootType)paras[0];
                    gEvt.args = args;
                    break;
            }
            case DalsarexEventType.ShowCanvas: {
                    ShowUIArgs args = new ShowUIArgs();
                    args.rootType = (UIRootType)paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.RabbitSelected: {
                    RabbitSelectArgs args = new RabbitSelectArgs();
                    args.rabbitId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.RabbitSelectWithUpgrade: {
                    RabbitSelectWithUpgradeArgs args = new RabbitSelectWithUpgradeArgs();
                    args.rabbitId = paras[0];
                    args.targetLv = paras[1];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.RabbitUpgrade: {
                    RabbitUpgradeArgs args = new RabbitUpgradeArgs();
                    args.rabbitId = paras[0];
                    args.targetLevel = paras[1];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.EquipForge: {
                    EquipForgeArgs args = new EquipForgeArgs();
                    args.equipId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.EquipUpgrade: {
                    EquipUpgradeArgs args = new EquipUpgradeArgs();
                    args.equipId = paras[0];
                    args.targetLv = paras[1];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.EquipSelect: {
                    EquipSelectArgs args = new EquipSelectArgs();
                    args.equipId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.SelectAvatar: {
                    SelectAvatarArgs args = new SelectAvatarArgs();
                    args.avatarId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.RaceItemBuffDetail: {
                    RaceItemDetailAgrs args = new RaceItemDetailAgrs();
                    args.raceItemId = paras[0];
                    gEvt.args = args;
                    break;
            }
            case DalsarexEventType.SystemUnlock: {

                    SystemUnlockArgs args = new SystemUnlockArgs();
                    args.systemId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.BuyRaceItem: {                    
                    BuyRaceItemArgs args = new BuyRaceItemArgs();
                    args.raceItemId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.EquipWear: {
                    EquipWearAgrs args = new EquipWearAgrs();
                    args.equipId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.RabbitEvolute: {
                    RabbitEvoluteArgs args = new RabbitEvoluteArgs();
                    args.rabbitId = paras[0];
                    args.quality = paras[1];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.CoreForge: {
                    CoreForgeArgs args = new CoreForgeArgs();
                    args.coreId = paras[0];
                    gEvt.args = args;

                    break;
                }
            case DalsarexEventType.CoreSelect: {
                    CoreSelectArgs args = new CoreSelectArgs();
                    args.coreId = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.CoreTabSelect: {
                    CoreTabSelectd args = new CoreTabSelectd();
                    args.coreTabIndex = paras[0];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.CoreUpgrade: {
                    CoreUpgradeArgs args = new CoreUpgradeArgs();
                    args.coreId = paras[0];
                    args.targetLv = paras[1];
                    gEvt.args = args;
                    break;
                }
            case DalsarexEventType.CoreWear: {
                    CoreWearAgrs args = new CoreWearAgrs();
                    args.coreId = paras[0];
                    gEvt.args = args;
                    break;
            }
            case DalsarexEventType.EquipTabSelect:{
                    EquipTabSelect args = new EquipTabSelect();
                    args.tabSelectIndex = paras[0];
                    gEvt.args = args;
                    break;
            }
            // Types without a case get no args assigned here, and any parameters passed are
            // ignored.
            default:
                break;
        }
        return gEvt;
    }
}
