// The kind of tip window a MessageNoteArgBase opens (UITipMsgExcute).
public enum MessageWndType
{
    TipNormal,
    ResTipLink,
    CostConfirm,
    NormalConfirm
}
