// Guide stages saved to the server (the avatar list saves 2, the upgrade view 4).
public enum GuideTouchWeaknessStage
{
    RabbitClothes = 1,
    NitroClothes = 3
}
