// The race a prepared item is bought for; RacePrepareManager indexes its per-origin tables with it.
public enum RaceOriginType
{
    Endless
}
