// Targets "eat N obstacles of a type": target id = MIN_OBSTACLE_TYPE_ID_TARGET + obstacle type
// (RaceItemModel posts RACE_TARGET_PREFIX + (200 + obstacleType)).
public static class RaceToTypeValueTarget
{
    public const int MIN_OBSTACLE_TYPE_ID_TARGET = 200;
    public const int MAX_OBSTACLE_TYPE_ID_TARGET = 300;
}
