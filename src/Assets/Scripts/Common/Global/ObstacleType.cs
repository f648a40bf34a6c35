// obstacle_type of the obstacle table. 12 is the cake (RaceItemModel); the numbers that other code tests as
// literals (3, 6, 8, 9, 10, 13, 14, 20, 23, 24) are left to the types that code means.
public enum ObstacleType
{
    Wall = 1,
    Board = 2,
    Barrier = 4,
    Bomb = 5,
    Barrel = 7,
    BLOCK = 11,
    CAKE = 12,
    BUFF = 15,
    INVISIBLE_WALL = 16,
    RANDOM_ITEM_BOX = 17
}
