// The item tooltip's event kinds, which CoreTreeItem and CoreTreeView
// name in a using alias.
public class MessageInfoPopManager
{
    public class ItemTooltipMessage
    {
        /// <summary>
        /// Has no members; the aliases only name the type.
        /// </summary>
        public enum EventType
        {
        }
    }
}
