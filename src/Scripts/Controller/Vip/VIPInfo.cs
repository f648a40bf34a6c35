namespace DalsarexGame
{
    /// <summary>
    /// Holds a single DataVip record, with no logic.
    /// </summary>
    public class VIPInfo
    {
		/// <summary>
		/// Vip数据系统
		/// </summary>
        public DataVip Data;
    }
}
