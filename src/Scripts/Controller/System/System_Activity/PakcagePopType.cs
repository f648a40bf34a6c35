// How a welfare package tab pops, read as a byte from the server (ActivityWelfareTabInfo).
public enum PakcagePopType
{
}
