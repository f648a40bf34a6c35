// The direction of an obstacle's line movement, the obstacle prefab table's move_direction (ObstacleModelBase).
public enum ObstacleLineDirection
{
    Up,
    Down,
    Left,
    Right,
    Forward,
    Backward
}
