/*
 * Game screens call these helpers to report player actions to the guide system. Most helpers do
 * nothing unless RookieGuideManager reports the guide state as active; otherwise they pack the
 * action through GuideEventPacker and fire it through DalsarexEventHandler. The guide tutorials
 * listening on that handler compare each incoming event with the one they wait for. The integer
 * arrays built here must match the positions that GuideEventPacker reads for each type.
 */
using UnityEngine;

public static class GuideEventSender {

    public static void SendGoLevelDetailEvt(int levelId){
        if(IsInGuideStatus()){
            // The stage is always sent as 0 here, so this matches only guide steps configured with
            // stage 0.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GoLevelDetail, new int[] { levelId, 0 });
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    /// <summary>
    /// Fires regardless of guide state, unlike most other senders here.
    /// </summary>
    public static void SendSpriteCloseEvt(){
        DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GuideSpriteClose);
        DalsarexEventHandler.FireEvent(evt);
    }
    public static void SendCanvasOpenEvt(UIRootType rType){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.ShowCanvas, new int[] { (int)rType });
            DalsarexEventHandler.FireEvent(evt);
        }
    }
    public static void SendCanvasCloseEvt(UIRootType rType){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CloseCanvas, new int[]{(int)rType});
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterRabbitListEvt(){
        if(IsInGuideStatus()){
            
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitSelectedOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }
    public static void SendRabbitSelectEvt(int rabbitId){
        if(IsInGuideStatus()){
            // One selection raises two events, so a step waiting for either RabbitSelected or
            // RabbitSelectWithUpgrade can react to it.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitSelected, new int[] { rabbitId });
            DalsarexEventHandler.FireEvent(evt);

            // targetLv is packed as 0 here. Event matching is left to EventEquals in the
            // listeners.
            evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitSelectWithUpgrade, new int[] { rabbitId,0 });
            DalsarexEventHandler.FireEvent(evt);
        }

    }
    public static void SendRabbitUpgradeEvt(int rabbitId, int targetLv){
        if(IsInGuideStatus()){
            // targetLv is the level the rabbit has just reached, packed as the RabbitUpgrade
            // targetLevel.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitUpgrade, new int[] { rabbitId,targetLv });
            DalsarexEventHandler.FireEvent(evt);
        }
    }
    public static void SendRabbitEvoluteEvt(int rabbitId, int nowQuality){
        if(IsInGuideStatus()){
            // The quality just reached goes into the quality field that IsGuideEventComplete
            // compares against.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitEvolute, new int[]{rabbitId, nowQuality});
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterLevelEvt(int levelId){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EnterLevel, new int[] { levelId });
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterLadderEvt(){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GoLadder);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterEndlessEvt(){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GoEndless);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterAvatarListEvt(){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitAvatarOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendSelectAvatarEvt(int avId){
        if(IsInGuideStatus()){
            DalsarexEvent guideEvt = GuideEventPacker.PackEvent(DalsarexEventType.SelectAvatar, new int[] { avId });
            DalsarexEventHandler.FireEvent(guideEvt);
        }
    }

    public static void SendCoreForgeEvt(int coreId) {
        if (IsInGuideStatus())
        {
            DalsarexEvent guideEvt = GuideEventPacker.PackEvent(DalsarexEventType.CoreForge, new int[] { coreId });
            DalsarexEventHandler.FireEvent(guideEvt);
        }
    }

    public static void SendCoreUpgradeEvt(int coreId, int nowLv) {
        if (IsInGuideStatus())
        {
            // The current level is packed into targetLv, in the same position that
            // IsGuideEventComplete reads for CoreUpgrade.
            DalsarexEvent guideEvt = GuideEventPacker.PackEvent(DalsarexEventType.CoreUpgrade, new int[] { coreId, nowLv });
            DalsarexEventHandler.FireEvent(guideEvt);
        }
    }
    public static void SendCoreSelectedEvt(int coreId) {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreSelect, new int[]{coreId});
            DalsarexEventHandler.FireEvent(evt);
        }

    }

    public static void SendCoreTabSelectedEvt(int tabIndex) {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreTabSelect, new int[]{tabIndex});
            DalsarexEventHandler.FireEvent(evt);
        }

    }
    public static void SendCoreWeardEvt(int coreId) {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreWear, new int[] { coreId});
            DalsarexEventHandler.FireEvent(evt);
        }

    }

    public static void SendGuideWidgetSettleEvt(Transform widget){
    if(IsInGuideStatus()){
            // Uses the Transform overload with justMove left false. That overload returns an event
            // only for SetGuideArrowWidget, which is the type passed here.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.SetGuideArrowWidget, widget);
    DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendAchieveOpenEvt(){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.AcheiveOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendSystemUnlockEvt(int systemId){
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.SystemUnlock, new int[] { systemId });
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipForgeConfirmEvt() {
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipForgeConfirm);
            DalsarexEventHandler.FireEvent(evt);
        }
    }
    public static void SendGetRewardEvt() {
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GetReward);
            DalsarexEventHandler.FireEvent(evt);
        }
    }
    public static void SendEquipWearEvt(int equipId, int rabbitId) {
        if(IsInGuideStatus()){
            // The EquipWear case in GuideEventPacker stores only paras[0], so rabbitId does not
            // reach the event args.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipWear, new int[]{equipId,rabbitId});
            DalsarexEventHandler.FireEvent(evt);
        }
    }
    public static void SendEquipUpgradeOpenEvt() {
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipUpgradeOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipTabSelectedEvt(int tabIndex) {
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipTabSelect, new int[]{tabIndex});
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipSelectedEvt1(int equipId) {
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipSelect, new int[]{equipId});
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendRabbitInfoTabSelectedEvt() {
        if(IsInGuideStatus()){
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitInfoTabOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    /// <summary>
    /// Fires any parameterless event type without checking guide state. BackgroundAniTutorial uses
    /// it to raise BossFly after its animation.
    /// </summary>
    public static void SendDefultEvt(DalsarexEventType eventType){        
            DalsarexEvent evt = GuideEventPacker.PackEvent(eventType);
            DalsarexEventHandler.FireEvent(evt);
    }

    /// <summary>
    /// This gate is shared by every conditional sender in this class.
    /// </summary>
    static bool IsInGuideStatus(){
        return RookieGuideManager.Instance.IsInGuideState;
    }

}
