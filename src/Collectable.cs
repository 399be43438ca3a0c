/// <summary>
/// What an orb gives when the ship collects it.
/// </summary>
public enum Collectable
{
    POINT,
    RAPIDFIRE,
    SPREADSHOT,
    HOMING,
    BOMB,
    SLOW
}
