// An obstacle's cool_type: 0 none, 1/2 a cool pass with one/two jumps (PlayerController.PlayerCool), HOT not cool.
public enum CoolType
{
    HOT = 3
}
