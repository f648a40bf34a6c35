// One avatar (outfit) of a rabbit and the player's hold on it (Message_Login.AnalyzeRabits reads it).
public struct RabbitAvInfo
{
    /// <summary>
    /// A struct: edits to a copy taken out of a collection leave the stored entry as it was.
    /// </summary>
    public int avId;
    public bool isOwn;
    public bool isUnLocked;
    public bool isTimeLimit;
    public long timeLeft;
    public bool canTicketBuy;
    public DiscountInfo discount;
}
