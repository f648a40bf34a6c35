// One quest's state as the server sends it.
public class QuestServerInfo { public int id; public byte status; public int param; public long dataLong; }
