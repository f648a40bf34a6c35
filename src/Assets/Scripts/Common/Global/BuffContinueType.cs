public enum BuffContinueType {
    OneShot,//一直生效
    Duration,//有持续时间的
    Trigger,//触发效果
    /// <summary>
    /// Count is a buff kind here, not the number of members.
    /// </summary>
    Count//全局count有效的
}
