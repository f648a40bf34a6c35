// The axis and turn of an obstacle's circle movement, the obstacle prefab table's move_direction (ObstacleModelBase).
public enum ObstacleCycleDirection
{
    X_CW,
    X_CCW,
    Y_CW,
    Y_CCW,
    Z_CW,
    Z_CCW
}
