public enum PlatformType
{
    moving,
    falling,
    stick,
    ice,
    bounce,
    regenerateHp
}
