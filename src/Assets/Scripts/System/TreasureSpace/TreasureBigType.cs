// The big screen of the treasure space that is open: 1 the special space, 2 the rabbit pieces.
public enum TreasureBigType
{
    None,
    TreasureSpace,
    RabbitPiece
}
