// The tabs of the mall, in the order of UIMallExcute.mallTabs (as UIMallTabItem's switch lists them); the number is
// the tab code sent with 2002.
public enum MallGoodType
{
    /// <summary>
    /// Implicit values from 0: reordering changes the tab codes sent.
    /// </summary>
    Avatar,
    Core,
    Rabbit,
    Suggest
}
